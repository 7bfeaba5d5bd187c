/*
 * Runs the Inspector-assigned event when a 2D trigger is entered by a collider with the configured
 * tag. It skips the event while the player is invisible, if that option is on.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnemySensor : MonoBehaviour
{
    [SerializeField] private UnityEvent m_OnTriggerEvent;
    [SerializeField] private string m_SensorTargetTag = string.Empty;
    [SerializeField] private bool m_NoActInPlayerInvisible = true;

    void Start()
    {
        
    }
    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.tag == m_SensorTargetTag)
        {
            // PlayerController.I must exist whenever this option is enabled, because its
            // InvisibleNow is read here.
            if (m_NoActInPlayerInvisible && PlayerController.I.InvisibleNow)
            {
                return;
            }
            m_OnTriggerEvent.Invoke();
        }
    }
}
