using UnityEngine;

public class shakeCam : MonoBehaviour {
	public static shakeCam instance = null;
	public Transform camTransform;
	public float shake;
	public float shakeAmount = 10f;
	public float decreaseFactor = 1.0f;

	private Vector3 originalPos;

	void Awake () {
		instance = this;

		if(camTransform == null) {
			camTransform = gameObject.GetComponent(typeof(Transform)) as Transform;
		}
	}

	void OnEnable () {
		originalPos = camTransform.localPosition;
	}

	void Update()
	{
		if (shake > 0)
		{
			// As followCam: y and z jitter around the position the shake started from, x stays.
			Vector3 position = originalPos + Random.insideUnitSphere * shakeAmount;
			camTransform.localPosition = new Vector3(originalPos.x, position.y, position.z);
			shake -= Time.deltaTime * decreaseFactor;
			if (shake <= 0)
			{
				camTransform.localPosition = originalPos;
			}
		}
		else
		{
			shake = 0;
		}
	}

	/// <summary>Shakes the camera for about cameraShake seconds (with decreaseFactor 1).</summary>
	public void setCameraShake(float cameraShake){
		originalPos = camTransform.localPosition;
		shake = cameraShake;
	}
}
