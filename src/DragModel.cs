/*
 * Lets the user spin a UI element's first child around the vertical axis by dragging horizontally.
 * A collider sized to the rect makes the mouse callbacks fire, and they track press and drag
 * state. Update adopts the first child as the pivot and waits until it has children. It then turns
 * it each frame, by the mouse delta while dragging and by a decaying spin after release.
 */
using UnityEngine;
using DG.Tweening;

public class DragModel : MonoBehaviour
{
    Transform pivot;
	float spin=0f;
	bool is_down = false, is_move = false;
    public float speed = 8;
	public float rotx = 0f;
	public float rotz = 0f;
	public bool islock=false;
	public float lerp=0.05f;
	bool havechild=false;
	void Start()
    {
        // The collider matches the rect's size so that the OnMouse callbacks receive clicks on
        // this element.
        BoxCollider2D box = transform.gameObject.AddComponent<BoxCollider2D>();
        RectTransform rt = transform.GetComponent<RectTransform>();
        box.size = rt.sizeDelta;
		if (pivot != null) {
			pivot.eulerAngles = new Vector3 (rotx, 0, rotz);
		}
    }
    void DoStart()
    {
        is_move = false;
		Reset ();
    }

    void OnEnable()
    {
  		Reset(false);
    }
	/// <summary>
	/// With true, Reset applies the preset tilt. With false, it zeroes the rotation and clears
	/// havechild, so Update looks for the pivot's content again.
	/// </summary>
	void Reset(bool isshow=true)
    {
        spin = 0;
		if (pivot != null) {
			if (isshow) {
				pivot.eulerAngles = new Vector3 (rotx, 0, rotz);
			} else {
				havechild = false;
				pivot.eulerAngles = Vector3.zero;
			}
		}
    }
    void OnMouseExit()
    {
        is_move = false;
        is_down = false;
    }

    void OnMouseDown()
    {
        is_down = true;
    }
    void OnMouseUp()
    {
        is_move = false; is_down = false;
    }

    void OnMouseDrag()
    {
        if (is_down)
        {
            is_move = true;
        }
    }
    void OnDisable()
    {
		Reset (false);
    }

	void Update () {
		// An emptied pivot stops spinning and returns the component to the waiting state.
		if (pivot != null && pivot.childCount == 0) {
			havechild = false;
			return;
		} 
		if(havechild ){ 
			if (islock) 
				return;
			if (is_move) {
				// A Mouse X of 0.5 with speed 8 gives a spin of -4 degrees for that frame.
				spin =  - Input.GetAxis ("Mouse X") * speed  ;
			} else {
				// With lerp 0.05, each frame keeps 95% of the spin, so 4 decays to 3.8.
				spin = Mathf.Lerp (spin, 0, lerp);   //回弹
			}
			pivot.Rotate (Vector3.up, spin);
		} else {
			// This assumes the element has at least one child.
			pivot= transform.GetChild (0);
			if (pivot.childCount != 0) {
				havechild = true;
				DoStart ();
			}
		}
	}
	
}
