/*
 * Arranges avatar sprites evenly around a vertical axis, lets the user spin the ring by dragging
 * horizontally, and springs it to the nearest or tapped avatar. Init sizes the angle table and
 * clears old avatars. SetAvatar must then be called for each index, and setting the last index
 * starts the WheelUpdate coroutine. That coroutine runs every frame: it turns pointer drags into
 * rigidbody spin, snaps to the nearest avatar once the spin slows, and rotates toward
 * desiredRotation after SelectModel, which also reports each selection to
 * AvatarCreator.SetModelIndex.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class AvatarWheel : MonoBehaviour
{
	public static AvatarWheel Instance;
	
	
	public float rotationSpeed;
	public float minimumDeltaSlide;
	public float springSpeed;
	public float distanceToCenter;

	public Vector3 avatarScale;

	public List<Transform> avatars;


	bool wheelRotating = false;
	float lastX;
	float deltaSlide;
	float deltaAngle;
	float speed;
	bool atDesiredAngle = true;
	
	Quaternion desiredRotation;
	float[] desiredAngles;
	
	public int currentAvatarIndex;
	
	
	void Awake()
	{
		Instance = this;
	}
	
	
	/// <summary>
	/// Briefly turns the wheel to deltaAngle × index and attaches the sprite distanceToCenter from
	/// the hub. It stores that yaw in desiredAngles[index] as the rotation SelectModel later turns
	/// to for this index. With 4 models the stored angles are 0, 90, 180 and 270. The earlier wheel
	/// rotation is restored afterwards.
	/// </summary>
	public void SetAvatar(int index, AvatarCreator.Model model)
	{
		// Store rotation
		Quaternion rotation = transform.rotation;
		transform.rotation = Quaternion.identity;
		transform.Rotate(Vector3.up, deltaAngle * index);


		Transform currentTransform = model.sprite.transform;

		// Setup avatar
		currentTransform.localScale = avatarScale;
		currentTransform.position = transform.position;
		currentTransform.Translate(new Vector3(0f, 0f, -distanceToCenter));
		currentTransform.parent = transform;
		// The name is the index as text; the raycasts in WheelUpdate parse it back with int.Parse
		// to learn which avatar was hit.
		currentTransform.name = index.ToString();


		desiredAngles[index] = transform.rotation.eulerAngles.y;
		
		avatars.Add(model.sprite.transform);
		
		// Restore rotation
		transform.rotation = rotation;
		
		foreach(Transform t in avatars)
		{
			t.rotation = Quaternion.identity;
		}

		if(index == desiredAngles.Length - 1)
		{
			StartCoroutine("WheelUpdate");
		}
	}
	
	
	public void Init(int modelsCount)
	{
		StopAllCoroutines();
		
		wheelRotating = false;
		atDesiredAngle = true;
		
		transform.rotation = Quaternion.identity;
		currentAvatarIndex = 0;
		
		ClearAvatars();
		
		avatars = new List<Transform>();
		desiredAngles = new float[modelsCount];
		deltaAngle = 360f / modelsCount;
		
		StopCoroutine("WheelUpdate");
	}
	
	
	public IEnumerator WheelUpdate()
	{
		// Make sure avatars are active
		for(int i = 0; i < avatars.Count; i++)
		{
			avatars[i].gameObject.SetActive(true);
		}
		
		AvatarCreator.Instance.SetModelIndex(currentAvatarIndex);

		while(true)
		{			
			speed = this.rigidbody.angularVelocity.y;
			
			if(wheelRotating)
			{
				if(Mathf.Abs(speed) < 1f && !Input.GetMouseButton(0))
				{
					// Picks the stored angle nearest the current yaw using shortest signed angular
					// differences, and the strict < keeps the earlier index on ties. At yaw 100
					// with angles 0, 90, 180 and 270, the distances are 100, 10, 80 and 170, so
					// index 1 is chosen.
					float desiredAngle = 0f;
					float currentAngle = transform.rotation.eulerAngles.y;
					float delta = Mathf.Abs(Mathf.DeltaAngle(currentAngle, desiredAngle));
					int index = 0;
					
					for(int i = 0; i < desiredAngles.Length; i++)
					{
						if(Mathf.Abs(Mathf.DeltaAngle(currentAngle, desiredAngles[i])) < delta)
						{
							desiredAngle = desiredAngles[i];
							delta = Mathf.Abs(Mathf.DeltaAngle(currentAngle, desiredAngles[i]));
							index = i;
						}
					}

					if(currentAngle != desiredAngle)
					{
						SelectModel(index);
					}
				}
				
				foreach(Transform t in avatars)
				{
					t.rotation = Quaternion.identity;
				}
			}
			
			if(Input.GetMouseButtonDown(0))
			{
				lastX = AspectUtility.mousePosition.x;
				deltaSlide = 0f;
				
				// Get current avatar index
				Ray ray = Camera.main.ScreenPointToRay(AspectUtility.mousePosition);
				RaycastHit hit;
				
				if(Physics.Raycast(ray, out hit))
				{
					// Any collider under the pointer must carry an integer name, or int.Parse
					// throws.
					currentAvatarIndex = int.Parse(hit.collider.gameObject.name);
				}
			}
			else if(Input.GetMouseButton(0))
			{
				deltaSlide = AspectUtility.mousePosition.x - lastX;

				if(Mathf.Abs(deltaSlide) >= minimumDeltaSlide)
				{
					wheelRotating = true;

					// Dragging right lowers the y angular velocity; with deltaSlide 10 and
					// rotationSpeed 0.05 it drops by 0.5 each frame.
					speed -= deltaSlide * rotationSpeed;
					this.rigidbody.angularVelocity = new Vector3(0f, speed);
				}
				
				lastX = AspectUtility.mousePosition.x;
			}
			else if(Input.GetMouseButtonUp(0))
			{
				Ray ray = Camera.main.ScreenPointToRay(AspectUtility.mousePosition);
				RaycastHit hit;
				
				if(Physics.Raycast(ray, out hit))
				{
					if(int.Parse(hit.collider.gameObject.name) == currentAvatarIndex)
					{
						SelectModel(currentAvatarIndex);
					}
				}
			}
			
			if(!atDesiredAngle)
			{
				transform.rotation = Quaternion.RotateTowards(transform.rotation, 
					                                          desiredRotation, 
					                                          springSpeed * Time.deltaTime);
				
				foreach(Transform t in avatars)
				{
					t.rotation = Quaternion.identity;
				}
				
				if(transform.rotation.eulerAngles.y == desiredRotation.eulerAngles.y)
				{
					atDesiredAngle = true;
				}
			}
			
			yield return null;
		}
	}
	
	
	public void RotateLeft()
	{
		currentAvatarIndex = currentAvatarIndex + 1 >= desiredAngles.Length ? 0 : currentAvatarIndex + 1;

		SelectModel(currentAvatarIndex);
	}
	
	
	public void RotateRight()
	{
		currentAvatarIndex = currentAvatarIndex - 1 < 0 ? desiredAngles.Length - 1 : currentAvatarIndex - 1;

		SelectModel(currentAvatarIndex);
	}
	
	
	/// <summary>
	/// Zeroing the angular velocity stops physics spin from fighting the spring. Clearing
	/// wheelRotating stops the nearest-angle snap, and clearing atDesiredAngle lets WheelUpdate
	/// turn toward desiredRotation at springSpeed degrees per second.
	/// </summary>
	public void SelectModel(int index)
	{
		currentAvatarIndex = index;
		
		AvatarCreator.Instance.SetModelIndex(index);
		this.rigidbody.angularVelocity = Vector3.zero;
		
		wheelRotating = false;
		desiredRotation = Quaternion.AngleAxis(desiredAngles[index], Vector3.up);
		
		atDesiredAngle = false;
	}



	public void ClearAvatars()
	{
		if(avatars != null)
		{
			for(int i = 0; i < avatars.Count; i++)
			{
				if(avatars[i])
				{
					Destroy(avatars[i].renderer.material.mainTexture);
					Destroy(avatars[i].gameObject);
				}
			}
		}
		
		avatars.Clear();
	}
}
