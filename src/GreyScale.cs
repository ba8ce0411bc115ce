/*
 * Full-screen effect that passes a grey rate to its shader. The rate holds at 1 after Enable;
 * after Disable it falls by one per second until the component switches itself off.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GreyScale : MonoBehaviour
{
	private Material material;
	[SerializeField] private Shader shader;
	private float rate;

	void Awake()
	{
		material = new Material(shader);
	}

	void OnDestroy()
	{
		DestroyImmediate(material);
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_Rate", rate);
		Graphics.Blit (source, destination, material);
	}

	public void Enable()
	{
		enabled = true;
		rate = 1.0f;
	}

	public void Disable()
	{
		rate = 0.999f;
	}

	void Update()
	{
		// Exactly 1.0 marks a hold, so Disable uses 0.999 to let the fade start.
		if (rate == 1.0f)
		{
			return;
		}
		rate -= Time.deltaTime;
		if (rate <= 0.0f)
		{
			enabled = false;
		}
	}
}
