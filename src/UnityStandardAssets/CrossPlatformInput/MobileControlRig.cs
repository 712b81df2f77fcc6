using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    [ExecuteInEditMode]
    public class MobileControlRig : MonoBehaviour
    {
        // Disable touch controls

        private void OnEnable()
        {
            CheckEnableControlRig();
        }

        private void Start()
        {
            if(FindObjectOfType<EventSystem>() == null)
            {
                GameObject es = new GameObject("EventSystem");
                es.AddComponent<EventSystem>();
                es.AddComponent<StandaloneInputModule>();
            }
        }

        private void CheckEnableControlRig()
        {
            EnableControlRig(false);
        }

        private void EnableControlRig(bool enabled)
        {
            try
            {
                foreach(Transform child in transform)
                {
                    child.gameObject.SetActive(enabled);
                }
            }
            catch
            {
                // exception will happen as we enable the control rig,
                // because ControlRig disabled it self before completing,
                // just ignore it
            }
        }
    }
}
