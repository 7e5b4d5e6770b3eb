/*
 * Shows a floating number at an object. It places the text 1.5 units above the object with id, or
 * above the last pos if that object is not found, and turns it to face the main camera. It then
 * sets the colour and text and queues fade-in, rise and fade-out animations. The pooled object is
 * handed back after waittime + hidetime, 0.9 by default, which Doit also returns.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 弹出伤害数值
/// </summary>
public class Popblood : UIBase {

    internal int id;
    internal string str;
    internal string color;
    internal Vector3 pos;

    private float waittime = 0.6f;
    private float showtime = 0.3f;
    private float hidetime = 0.3f;


    public float Doit()
    {        
        // Stops animations left from an earlier use of this pooled object before new ones are
        // queued.
        AnimSystem.StopAnim(this.gameObject);

        var obj = BuildWorld.GetInstence().GetObjectID(id);
        if (obj != null)
        {            
            pos = BuildWorld.GetInstence().GetObjectID(id).transform.position;            
        }

        this.transform.position = pos + Vector3.up * 1.5f;

        if(Camera.main != null)
        {
            this.transform.forward = Camera.main.transform.forward;
        }

		// TryParseHtmlString always writes its out value, so this preset never shows; a colour
		// that does not parse gives white.
		Color _tempcolor = new Color(166f/255, 12f/255, 12f/255, 0);
        ColorUtility.TryParseHtmlString(color, out _tempcolor);
        GetTextMesh("Popblood").color = _tempcolor;
        SetMeshText("Popblood", str);
        this.transform.gameObject.SetActive(true);

        AnimSystem.AlphaTo(this.gameObject, 0, 1, showtime - 0.1f);
        AnimSystem.Move(this.gameObject, null, this.transform.position + Vector3.up * 1.5f, 0, showtime);
        AnimSystem.AlphaTo(this.gameObject, 1, 0, hidetime - 0.1f, waittime);
        AnimSystem.Move(this.gameObject, null, this.transform.position + Vector3.up * 1.5f, waittime, hidetime);
        GameObjectManager.DestroyGameObjectByPool(this.gameObject , waittime + hidetime);
        return waittime+ hidetime;
    }
}
