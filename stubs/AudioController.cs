// Stand-in for the audio toolkit's AudioController: there is no sound device here, so each call
// prints a line.
using System;

public static class AudioController
{
    public static void Play(string audioID) => Console.WriteLine("Audio: play " + audioID);

    public static void FadeOutCategory(string categoryName, float fadeOut, float startToFadeTime) =>
        Console.WriteLine($"Audio: fade out {categoryName} over {fadeOut} s after {startToFadeTime} s");
}
