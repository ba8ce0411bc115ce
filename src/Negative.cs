/*
 * Full-screen effect that runs every rendered frame through a material built from the serialized
 * shader, destroyed with the component.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Negative : MonoBehaviour
{
	private Material material;
	[SerializeField] private Shader shader;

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
		Graphics.Blit (source, destination, material);
	}
}
