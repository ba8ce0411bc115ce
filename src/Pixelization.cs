/*
 * Copies each rendered frame through a material made from its shader; GameCamera enables it only
 * for pixel challenges.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Pixelization : MonoBehaviour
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
