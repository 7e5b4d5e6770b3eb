using UnityEngine;

public class CameraMove:MonoBehaviour {
		//最初相机位置偏移量
		public Vector3 offpos = new Vector3 (-0.5f, 5.0f, -8.99f );
		//目标位置
		Vector3 endpos = Vector3.zero;
		public Camera MainCamer;
		float lep= 0.2f;
		bool c4game=false;
		void LateUpdate () {
		
			if (c4game) {
				Vector3 temp = Game.GetInstence ().CamMovePos ();
				// A zero focus point means none is available; the camera then keeps its place and
				// the last target is not overwritten.
				if(temp==Vector3.zero){
					return ;
				}
				endpos =temp;
			}
			// Vector3.zero doubles as "no target", so a real target at the world origin is never
			// followed.
			if (endpos != Vector3.zero) {
				transform.position = Vector3.LerpUnclamped (transform.position, endpos + offpos , lep);
			}
		}
		public void SetGamePos(float _lep=0.2f){
			c4game = true;
			lep = _lep;
			endpos = Game.GetInstence ().CamMovePos ();
		}
		public void SetLerp(Vector3 a, Vector3 b,float _lep){
			// A zero start point makes the camera begin from the game's focus point plus the
			// offset.
			if (a == Vector3.zero) {
				transform.position = Game.GetInstence ().CamMovePos () + offpos;
			} else {
				transform.position = a;
			}
			c4game = false;
			endpos = b;
			lep = _lep;
		}
}
