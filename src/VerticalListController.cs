/*
 * Stacks the direct children top to bottom without gaps and sets this rect's height to their total
 * height. It runs on enable and whenever the character details panel reports an update.
 */
using UnityEngine;

public class VerticalListController : MonoBehaviour {

    RectTransform[] children;
    RectTransform rect;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    private void OnEnable()
    {
        UpdateList();

        CharacterMenuDetailsPanel.DetailsPanelUpdated += CharacterMenuDetailsPanel_DetailsPanelUpdated;
    }

    private void OnDisable()
    {

        CharacterMenuDetailsPanel.DetailsPanelUpdated -= CharacterMenuDetailsPanel_DetailsPanelUpdated;
    }

    void CharacterMenuDetailsPanel_DetailsPanelUpdated()
    {
        UpdateList();
    }

    public void UpdateList()
    {
        float nextY = 0;

        for (int i = 0; i < rect.childCount; i++)
        {
            RectTransform r = rect.GetChild(i) as RectTransform;

            Vector3 pos = r.localPosition;
            pos.y = nextY;
            // Each child's y is set to the running offset, which then drops by that child's
            // height. For children 30 and 50 high, they land at 0 and -30 and the parent becomes
            // 80 high.
            nextY -= r.sizeDelta.y;
            r.localPosition = pos;
        }

        Vector2 size = rect.sizeDelta;
        size.y = -nextY;
        rect.sizeDelta = size;
    }
}
