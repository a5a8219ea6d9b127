/*
 * Forwards the wait window's cancel request to the linked MainIKP.
 */
using UnityEngine;
namespace Assets.Common.IKP.Scripts.gui
{
    public class WaitWindow : MonoBehaviour
    {
        public MainIKP mainIkp;

        public void Cancel()
        {
            mainIkp.Cancel ();
        }
    }
}
