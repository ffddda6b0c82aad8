/*
 * Shows a hover label. On pointer entry, if no label exists yet, it spawns a copy of
 * MainManager.descriptionScreen under the first Canvas found, at the pointer position. It fills
 * the label with LanguageManager's pick of the two texts and links the label back to this object
 * through its destroy handler.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

[DisallowMultipleComponent]
public class GameobjectDescription : MonoBehaviour, IPointerEnterHandler
{
    public string txtDeutsch;
    public string txtEnglisch;

    GameObject label;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (label != null)
        {
            return;
        }

        bool xPosCheck = eventData.position.x < Screen.width / 2;
        bool yPosCheck = eventData.position.y < Screen.height / 2;

        label = Instantiate(FindObjectOfType<MainManager>().descriptionScreen, eventData.position, Quaternion.identity, FindObjectOfType<Canvas>().transform);
        RectTransform rectTransform = label.GetComponent<RectTransform>();
        
        // The pivot corner faces the pointer, so the label grows toward the screen center. For
        // example, at (300, 900) on a 1920×1080 screen, x < 960 gives pivot x 0 and y ≥ 540 gives
        // pivot y 1, so the label hangs right and down.
        rectTransform.pivot = new(xPosCheck ? 0 : 1, yPosCheck ? 0 : 1);
        rectTransform.position = new(eventData.position.x, eventData.position.y, 0);

        label.GetComponentInChildren<TextMeshProUGUI>().text = LanguageManager.SetText(txtDeutsch, txtEnglisch);

        label.GetComponent<GameobjectDescriptionDestroyHandler>().parent = gameObject;
    }
}
