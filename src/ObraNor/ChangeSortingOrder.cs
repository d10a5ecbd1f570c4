/*
 * Applies the inspector's sorting layer and order to this object's renderer at Start, in edit mode
 * as well, and DisableObject deactivates the object.
 */
using UnityEngine;

namespace ObraNor 
{
    [ExecuteInEditMode]
    public class ChangeSortingOrder : MonoBehaviour
    {
        public string sortingLayer;
        public int order = 8;

        void Start()
        {
            GetComponent<Renderer>().sortingLayerName = sortingLayer;
            GetComponent<Renderer>().sortingOrder = order;
        }

        public void DisableObject() 
        {
            gameObject.SetActive(false);
        }
    }
}
