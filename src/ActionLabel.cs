/*
 * Shows a controller button sequence as a row of sprites inside a resizable box, with four
 * coloured highlight overlays toggled per player. SetValue runs Init when initialized is false to
 * look up the Container, highlight and Code children. It then destroys the previous row, sizes the
 * box, spawns one sprite per character, stretches every renderer under Container to the box size
 * and hides all four highlights. Highlight then flips one overlay by player index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActionLabel : MonoBehaviour
{
    [SerializeField]
    private Sprite AButtonTexture;
    [SerializeField]
    private Sprite BButtonTexture;
    [SerializeField]
    private Sprite XButtonTexture;
    [SerializeField]
    private Sprite YButtonTexture;
    [SerializeField]
    private Sprite UpButtonTexture;
    [SerializeField]
    private Sprite DownButtonTexture;
    [SerializeField]
    private Sprite LeftButtonTexture;
    [SerializeField]
    private Sprite RightButtonTexture;
    private string code = "";
    /// <summary>
    /// Renderers created by the last SetValue call, kept so the next call can destroy them before
    /// building a new row.
    /// </summary>
    private List<SpriteRenderer> buttons = new List<SpriteRenderer>();
    private SpriteRenderer boxRenderer;
    private SpriteRenderer firstPlayerHighlightRenderer;
    private SpriteRenderer secondPlayerHighlightRenderer;
    private SpriteRenderer thirdPlayerHighlightRenderer;
    private SpriteRenderer fourthPlayerHighlightRenderer;
    private GameObject codePosition;
    private bool initialized = false;

    private void Init()
    {
        // The prefab must keep the child names Container, RedHighlight, GreenHighlight,
        // YellowHighlight, BlueHighlight and Code for these Find calls to return them.
        boxRenderer = this.transform.Find("Container").GetComponent<SpriteRenderer>();
        firstPlayerHighlightRenderer = boxRenderer.gameObject.transform.Find("RedHighlight").GetComponent<SpriteRenderer>();
        secondPlayerHighlightRenderer = boxRenderer.gameObject.transform.Find("GreenHighlight").GetComponent<SpriteRenderer>();
        thirdPlayerHighlightRenderer = boxRenderer.gameObject.transform.Find("YellowHighlight").GetComponent<SpriteRenderer>();
        fourthPlayerHighlightRenderer = boxRenderer.gameObject.transform.Find("BlueHighlight").GetComponent<SpriteRenderer>();
        codePosition = this.transform.Find("Code").gameObject;
        // Toggles the first highlight; SetValue switches all four highlights off again at its end.
        Highlight(0);
    }

    private void Update()
    {
    }

    public void SetValue(string code)
    {
        if (!initialized)
        {
            Init();
        }

        this.code = code;

        for (int i = 0; i < buttons.Count; i++)
        {
            Destroy(buttons[i].gameObject);
        }
        buttons.Clear();


        // Width is one sprite height in world units per character and height is one sprite width;
        // with a 100 px square sprite at 100 pixels per unit and code "ABX", the box becomes 3 by
        // 1. An empty code gives zero width and no buttons.
        boxRenderer.size = new Vector2
        (
            AButtonTexture.rect.height / AButtonTexture.pixelsPerUnit * code.Length,
            AButtonTexture.rect.width / AButtonTexture.pixelsPerUnit * 1
        );

        for (int i = 0; i < this.code.Length; i++)
        {
            // A blank object serves as the template to clone and is destroyed right after, leaving
            // only the clone parented under Code.
            GameObject codeButtonGameObject = new GameObject();

            GameObject codeButton = Instantiate<GameObject>
            (
                codeButtonGameObject,
                codePosition.transform.position + codePosition.transform.right * AButtonTexture.border.w * i,
                codePosition.transform.rotation,
                codePosition.transform
            );

            Destroy(codeButtonGameObject);

            codeButton.name = "Button no" + i;

            // Centres the row on x = 0: with unit u and three characters the offsets are -u, 0 and
            // u. This is written as a world x, so only y and z from the spawn position are kept.
            float offset = AButtonTexture.rect.height / AButtonTexture.pixelsPerUnit
            * ((code.Length - 1) / 2f * -1)
            + AButtonTexture.rect.height / AButtonTexture.pixelsPerUnit * i;

            codeButton.transform.position = new Vector3
            (
                offset,
                codeButton.transform.position.y,
                codeButton.transform.position.z
            );

            SpriteRenderer codeButtonRenderer = codeButton.AddComponent<SpriteRenderer>();
            buttons.Add(codeButtonRenderer);

            // Characters other than the eight handled letters get a renderer with no sprite.
            switch (this.code[i])
            {
                case 'A':
                    codeButtonRenderer.sprite = AButtonTexture;
                    break;
                case 'B':
                    codeButtonRenderer.sprite = BButtonTexture;
                    break;
                case 'X':
                    codeButtonRenderer.sprite = XButtonTexture;
                    break;
                case 'Y':
                    codeButtonRenderer.sprite = YButtonTexture;
                    break;
                case 'U':
                    codeButtonRenderer.sprite = UpButtonTexture;
                    break;
                case 'D':
                    codeButtonRenderer.sprite = DownButtonTexture;
                    break;
                case 'L':
                    codeButtonRenderer.sprite = LeftButtonTexture;
                    break;
                case 'R':
                    codeButtonRenderer.sprite = RightButtonTexture;
                    break;
            }
        }

        // GetComponentsInChildren includes Container itself, so the box and every renderer under
        // it, inactive highlights too, are set to the box size.
        boxRenderer.GetComponentsInChildren<SpriteRenderer>(true)
            .ToList<SpriteRenderer>()
            .ForEach((SpriteRenderer highlight) => { highlight.size = boxRenderer.size; });

        // Every SetValue ends with all four highlights hidden, whatever their earlier state.
        firstPlayerHighlightRenderer.gameObject.SetActive(false);
        secondPlayerHighlightRenderer.gameObject.SetActive(false);
        thirdPlayerHighlightRenderer.gameObject.SetActive(false);
        fourthPlayerHighlightRenderer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Flips the overlay for player 0 to 3 between shown and hidden; calling twice restores it, and
    /// any other id does nothing.
    /// </summary>
    public void Highlight(int playerId)
    {
        switch (playerId)
        {
            case 0:
                firstPlayerHighlightRenderer.gameObject.SetActive(!firstPlayerHighlightRenderer.gameObject.activeSelf);
                break;
            case 1:
                secondPlayerHighlightRenderer.gameObject.SetActive(!secondPlayerHighlightRenderer.gameObject.activeSelf);
                break;
            case 2:
                thirdPlayerHighlightRenderer.gameObject.SetActive(!thirdPlayerHighlightRenderer.gameObject.activeSelf);
                break;
            case 3:
                fourthPlayerHighlightRenderer.gameObject.SetActive(!fourthPlayerHighlightRenderer.gameObject.activeSelf);
                break;
        }
    }
}
