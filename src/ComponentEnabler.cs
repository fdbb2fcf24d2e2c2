/*
 * Holds one public boolean per avatar component and exposes the most recently awakened instance
 * through the static Instance field.
 */
using UnityEngine;


public class ComponentEnabler : MonoBehaviour
{
	public static ComponentEnabler Instance;
	
	
	public bool body;
	public bool eyes;
	public bool hair;
	public bool nose;
	public bool mouth;
	public bool beard;
	public bool eyebrows;
	public bool top;
	public bool bottom;
	public bool shoes;
	public bool glasses;
	public bool necklaces;
	public bool dresses;
	public bool overtop;
	public bool hat;
	public bool handbags;
	
	
	void Awake()
	{
		Instance = this;
	}
}
