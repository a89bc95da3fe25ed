/*
 * Drives a shader's _AnimationTime from a curve sampled at scaled elapsed time, on the material of
 * the first child UI Text, optionally replacing its text once at start.
 */
using UnityEngine;

public class TextEffectAnimator : MonoBehaviour 
{
	public AnimationCurve SpeedCurve;
	public float AnimationSpeed = 1f;

	public string OverrideText;

	public float SpeedMul = 70f;

	private Material effectMaterial;
	float time;

	void Start () 
	{
		var text = GetComponentInChildren<UnityEngine.UI.Text>();
		effectMaterial = text.material;

		if(!string.IsNullOrEmpty(OverrideText))
		{
			text.text = OverrideText;
		}

		time = 0f;
	}
	
	void Update ()
	{
		time += Time.deltaTime*AnimationSpeed;
		// The result is the curve value times SpeedMul: with defaults, a curve value of 0.5 sets
		// 35.
		float sampled = SpeedCurve.Evaluate(time)*SpeedMul;

		effectMaterial.SetFloat("_AnimationTime", sampled);
	}
}
