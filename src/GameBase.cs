/*
 * Open and close toggle the object's activation, and subclasses override both steps.
 */
using UnityEngine;

public class GameBase : MonoBehaviour {
		public GameBase(){}		
		public virtual void OnOpen() {	
			// The last sibling renders on top in Unity UI.
			transform.SetAsLastSibling();						
			gameObject.SetActive(true);			
		}
		public virtual void OnClose() {		
			gameObject.SetActive(false);						
		}
}
