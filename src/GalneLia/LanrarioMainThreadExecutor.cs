/*
 * Queues actions from any thread under a lock on the component. During Update on the main thread,
 * it runs every queued action in the order it was posted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalneLia {
	/// <summary>
	/// Runs posted actions on the main thread.
	/// </summary>
	public class LanrarioMainThreadExecutor : MonoBehaviour{

		private Queue<Action> postedActions = new Queue<Action>();

		void Awake(){
			lock (this) {
				postedActions = new Queue<Action>();
			}
		}
		
		void Update(){
			lock (this) {
				while(postedActions.Count > 0){
					postedActions.Dequeue().Invoke();
				}
			}
		}

		public void Post(Action action){
			lock (this) {
				postedActions.Enqueue(action);
			}
		}
	}
}
