/*
 * Calls the attached Explodable's explode when this object's collider is clicked.
 */
using UnityEngine;
 
[RequireComponent(typeof(Explodable))]
public class ExplodeOnClick : MonoBehaviour
{
	private Explodable _explodable;
 
	// Use this for initialization
	void Start ()
	{
		_explodable = GetComponent<Explodable>();
	}
	
	void OnMouseDown ()
	{
		_explodable.explode();
	}
}
