/*
 * Eases the camera each frame toward a target position plus a fixed offset. SetGamePos makes that
 * target follow the game's focus point, and SetLerp places the camera and then targets a fixed
 * point. A zero vector stands for "no target".
 */
using UnityEngine;

public class CameraMove:MonoBehaviour {
		//最初相机位置偏移量
		public Vector3 offpos = new Vector3 (-0.5f, 5.0f, -8.99f );
		//目标位置
		Vector3 endpos = Vector3.zero;
		public Camera MainCamer;
		float lerp= 0.2f;
		bool follow_game=false;
		void LateUpdate () {
		
			if (follow_game) {
				Vector3 focus = Game.GetInstence ().CamMovePos ();
				// A zero focus skips the frame entirely, so the camera holds still instead of
				// heading for the origin.
				if(focus==Vector3.zero){
					return ;
				}
				endpos =focus;
			}
			if (endpos != Vector3.zero) {
				// Each frame covers the lerp fraction of the remaining gap: with 0.2, a camera 10
				// units away ends up 8 units away.
				transform.position = Vector3.LerpUnclamped (transform.position, endpos + offpos , lerp);
			}
		}
		public void SetGamePos(float _lerp=0.2f){
			follow_game = true;
			lerp = _lerp;
			endpos = Game.GetInstence ().CamMovePos ();
		}
		public void SetLerp(Vector3 start, Vector3 end,float _lerp){
			// A zero start snaps the camera to the current game focus plus the offset.
			if (start == Vector3.zero) {
				transform.position = Game.GetInstence ().CamMovePos () + offpos;
			} else {
				transform.position = start;
			}
			follow_game = false;
			endpos = end;
			lerp = _lerp;
		}
}
