/*
 * Turns this object into a clickable scene button at Start. If it has no children it gets a copy
 * of LoadAvatar's playButtonPrefab; a VirtualButton that fires onTrigger is added, the hierarchy
 * moves to the gizmo layer, and a non-empty shortcutName registers it with ShortcutManager.
 * Without onTrigger or a LoadAvatar, nothing is set up.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayButton : MonoBehaviour
{
    [System.Serializable]
    public class PlayButtonEvent : UnityEvent
    { }

    public PlayButtonEvent onTrigger;
    public string shortcutName;
    // Use this for initialization
    void Start()
    {
        if (onTrigger == null)
            return;  
        
        if(FindObjectOfType<LoadAvatar>() == null)
        {
            return;
        }

        if(transform.childCount == 0)
        {
            Instantiate(FindObjectOfType<LoadAvatar>().playButtonPrefab, transform);
        }

        gameObject.AddComponent<VirtualButton>().onTrigger = onTrigger;
        // Puts the button and all its children on the gizmo layer.
        GeneralUtil.SetLayerChildren(gameObject, VirtualButton.gizmoLayer);

        if(shortcutName.Length > 0)
        {
            FindObjectOfType<ShortcutManager>().AddSceneButtonShortcut(this);
        }
    }
}
