/*
 * Renders its camera manually each LateUpdate with the replacement shader, matched by RenderType
 * tags, at square aspect, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ShadowRenderer : MonoBehaviour
{
	public Shader ReplaceShader;
	
	Camera cam;
	
	void Start()
	{
		cam = GetComponent<Camera>();
		// Disabled so the camera draws only through the manual call.
		cam.enabled = false;
		//reset aspect to square
		cam.aspect = 1;
	}

	void LateUpdate () 
	{
		cam.RenderWithShader(ReplaceShader, "RenderType");
	}
}
