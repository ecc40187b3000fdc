// Stand-in for Odin Inspector (Sirenix.OdinInspector): the inspector attributes that the game's
// scripts carry; they change nothing at run time.
using System;

namespace Sirenix.OdinInspector
{
    public class ButtonAttribute : Attribute { }

    public class ShowInInspectorAttribute : Attribute { }
}
