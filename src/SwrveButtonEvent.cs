/*
 * Sends a named analytics event through Swrve.Instance each time the sibling button is clicked.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SwrveButtonEvent : MonoBehaviour
{
    [Inspect]
    [SerializeField]
    private string eventName = string.Empty;

    private void Start()
    {
        // With no event name set, no click listener is added.
        if (eventName != string.Empty)
        {
            Button btn = gameObject.GetComponent<Button>();
            btn.onClick.AddListener(() => { this.SendSwrveEvent(); });
        }
    }

    private void SendSwrveEvent() { Swrve.Instance.SendEvent(eventName); }
}
