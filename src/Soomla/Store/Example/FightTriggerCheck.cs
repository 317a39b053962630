/*
 * On a bot, a Player or Bot collider entering this trigger starts a fight through BotsController,
 * passing whether the opponent is a bot and which side this trigger is on. On a non-bot, it tracks
 * the overlapping Bot collider.
 */
using UnityEngine;

namespace Soomla.Store.Example{
	public class FightTriggerCheck : MonoBehaviour {

		public Collider enemyCollider;
		public bool isBot;
		public BotsController botsControl;
		public bool leftTrigger;

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		void OnTriggerEnter(Collider other){
			if (isBot) {
				if (other.gameObject.tag == "Player") {

					botsControl.Fight(other, false, leftTrigger);
				} else if (other.gameObject.tag == "Bot") {
					botsControl.Fight (other, true, leftTrigger);
				}
			}
		}
		
		void OnTriggerStay(Collider other){
			if (!isBot) {
				if (other.gameObject.tag == "Bot") {
					enemyCollider = other;
				}
			}
		}
		
		void OnTriggerExit(Collider other){
			if (!isBot) {
				if (other.gameObject.tag == "Bot") {
					// Any Bot leaving clears this, even if another Bot still overlaps;
					// OnTriggerStay sets it again on the next physics step.
					enemyCollider = null;
				}
			}
		}
	}
}
