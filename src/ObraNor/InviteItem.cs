using UnityEngine;
using UnityEngine.UI;

namespace ObraNor
{
    public enum ToggleState { Unchecked, Checked }

    /// <summary>
    /// A friend's row in the invite list.
    /// </summary>
    public class InviteItem : MonoBehaviour
    {
        public Text txtName;
        public Image imgToggle;
        internal ToggleState state;
    }
}
