/*
 * Forwards Unity's mouse enter, press and exit events on this object's collider to assignable
 * Accion callbacks, and skips any callback left null.
 */
using UnityEngine;

namespace Brivitra{
	public class ReceptorRaton : MonoBehaviour {
		
		public Accion onMouseEnterAction;
		public Accion onMouseDownAction;
		public Accion onMouseExitAction;
		
		void OnMouseEnter(){
			if(onMouseEnterAction!=null){
				onMouseEnterAction();
			}
		}
		void OnMouseDown(){
			if(onMouseDownAction!=null){
				onMouseDownAction();
			}
		}
		void OnMouseExit(){
			if(onMouseExitAction!=null){
				onMouseExitAction();
			}
		}
	};
}
