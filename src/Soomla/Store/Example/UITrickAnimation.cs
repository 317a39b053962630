using UnityEngine;
using UnityEngine.UI;

namespace Soomla.Store.Example
{
    /// <summary>
    /// One trick popup on the Canvas. It removes itself after lifeTime seconds, and the popups under
    /// it move up one row of 45 units to close the gap.
    /// </summary>
    public class UITrickAnimation : MonoBehaviour
    {
        public Text pointsText;
        public Text trickName;
        public int noInArray;
        public LevelManager levelManager;
        public float lifeTime = 2f;

        void Start()
        {
            InvokeToStart();
        }

        public void InvokeToStart()
        {
            CancelInvoke("DestroyIt");
            Invoke("DestroyIt", lifeTime);
        }

        public void DestroyIt()
        {
            levelManager.tricksUIList.Remove(gameObject);
            levelManager.MoveThemUp();
            Destroy(gameObject);
        }

        public void MoveUp()
        {
            transform.localPosition = transform.localPosition + new Vector3(0f, 45f, 0f);
            noInArray--;
        }
    }
}
