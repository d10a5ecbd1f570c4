/*
 * Logs its host object's name as an error on Start; OnAnimEnd hides that object.
 */
using UnityEngine;

namespace ObraNor
{
    public class AnimExit : MonoBehaviour
    {
        public void Start()
        {
            Debug.LogErrorFormat("Script is attached to {0}", this.gameObject.name);
        }

        public void OnAnimEnd()
        {
            this.gameObject.SetActive(false);
        }
    }
}
