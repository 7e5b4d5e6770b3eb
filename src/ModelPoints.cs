using UnityEngine;

/// <summary>
/// Anchor points on a model for attaching head, body, foot and eye effects.
/// </summary>
public class ModelPoints : MonoBehaviour {
    public Transform head;
    public Transform body;
    public Transform foot;
    public Transform eyes;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}
