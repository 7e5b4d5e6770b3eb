/*
 * Shows a sprite popup in front of the main camera and hands it back to the pool on a fixed
 * schedule. Doit places the object 20 units along the camera's forward axis and faces it the same
 * way. It fades the object in while lifting it 1.5 units, then fades it out and lifts it again
 * after waittime. It returns hidetime + waittime, the time until the pool takes the object back.
 */
using UnityEngine;

public class Super_info : UIBase
{
    internal int id;
    internal string str;
    internal string img;
    internal Vector3 pos;
    float waittime = 0.7f;
    float showtime = 0.3f;
    float hidetime = 0.3f;

    public float Doit()
    {
        // Stops any animation still running on the object before queuing new ones.
        AnimSystem.StopAnim(gameObject);

        var cameras = BuildWorld.GetInstence().GetCameras();
        if(cameras == null)
        {
            // With no camera the object is still returned to the pool after the same 1.0 s.
            GameObjectManager.DestroyGameObjectByPool(gameObject, hidetime + waittime);
            return hidetime + waittime;
        }

        if(cameras != null)
        {
            var cam = cameras.MainCamer;
            transform.position = cam.transform.position + cam.transform.forward * 20;
            transform.forward = cam.transform.forward;
        }
        
        GetGameObject("spr_img").set_SpriteRender(img);
        transform.gameObject.SetActive(true);

        gameObject.AlphaTo(0, 1, showtime - 0.1f);
        gameObject.Move(null, transform.position + Vector3.up * 1.5f, 0, showtime, true, InterpType.InOutBack);

        gameObject.AlphaTo(1, 0, showtime - 0.1f, waittime);
        gameObject.Move(null, transform.position + Vector3.up * 1.5f, waittime, hidetime, true, InterpType.InOutBack);

        GameObjectManager.DestroyGameObjectByPool(gameObject, hidetime + waittime);

        return hidetime + waittime;
    }
}
