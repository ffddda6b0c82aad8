using UnityEngine;

public class GameobjectDescriptionDestroyHandler : MonoBehaviour
{
    public GameObject parent;

    private void Update()
    {
        // Once the pointer has left the described object, the label goes, so that the next hover
        // shows a new one.
        if (parent == null || !RectTransformUtility.RectangleContainsScreenPoint(parent.GetComponent<RectTransform>(), Input.mousePosition))
        {
            Destroy(gameObject);
        }
    }
}
