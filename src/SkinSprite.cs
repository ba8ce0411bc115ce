/*
 * Keeps every live instance in a static set and remembers the last element array and fire mode
 * passed to SetSkin for each skin type. SetSkin stores them and pushes them at once to each
 * registered instance of that type, while Start applies the stored values to instances created
 * later. Each instance copies the sprite at imageIndex into its Image and/or SpriteRenderer, and
 * can copy a texture into a particle material.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinSprite : MonoBehaviour
{
	private static HashSet<SkinSprite> skinSprites = new HashSet<SkinSprite>();
	private static Dictionary<Skin.SkinType, Image[]> skins = new Dictionary<Skin.SkinType, Image[]>();
	private static Dictionary<Skin.SkinType, int> fireModes = new Dictionary<Skin.SkinType, int>();

	private Image image;
	private SpriteRenderer spriteRenderer;
	[SerializeField] private Skin.SkinType type;
	[SerializeField] private int imageIndex;
	[SerializeField] private ParticleSystem stars;
	[SerializeField] private int particleSystemImageIndex = 2;
	[SerializeField] private bool isFire;

	public static void SetSkin(Skin skin)
	{
		// Instances register in Awake, so calling SetSkin before any instance has awakened throws.
		if (skinSprites.Count == 0)
			throw new UnityException("No Skin sprite registered !");

		if (skins.ContainsKey(skin.GetSkinType()))
		{
			skins[skin.GetSkinType()] = skin.GetElements();
			fireModes[skin.GetSkinType()] = skin.GetFireMode();
		}
		else
		{
			skins.Add(skin.GetSkinType(), skin.GetElements());
			fireModes.Add(skin.GetSkinType(), skin.GetFireMode());
		}

		// if a skin is displayed, it is set to the selected skin
		foreach (SkinSprite element in skinSprites)
			if (element.type == skin.GetSkinType())
			{
				element.Set(skin.GetElements());
				element.SetFireMode(skin.GetFireMode());
			}
	}

	/// <summary>
	/// Overload for raw element arrays; the fire mode is always set to 0.
	/// </summary>
	public static void SetSkin(Skin.SkinType type, Image[] skinElements)
	{
		if (skinSprites.Count == 0)
			throw new UnityException("No Skin sprite registered !");

		if (skins.ContainsKey(type))
		{
			skins[type] = skinElements;
			fireModes[type] = 0;
		}
		else
		{
			skins.Add(type, skinElements);
			fireModes.Add(type, 0);
		}

		// if a skin is displayed, it is set to the selected skin
		foreach (SkinSprite element in skinSprites)
			if (element.type == type)
			{
				element.Set(skinElements);
				element.SetFireMode(0);
			}
	}

	private void Awake()
	{
		skinSprites.Add(this);

		image = GetComponent<Image>();
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	private void Start()
	{
		// Start runs after Awake, so an instance created after a SetSkin call still picks up the
		// stored skin; if nothing is stored, it keeps its authored sprite.
		if (skins.ContainsKey(type))
		{
			Set(skins[type]);
			SetFireMode(fireModes[type]);
		}
	}

	private void OnDestroy()
	{
		skinSprites.Remove(this);
	}

	private void Set(Image[] s)
	{
		// if the sprite is linked to a Image
		if (image != null)
			image.sprite = s[imageIndex].sprite;

		// if the sprite is linked to a SpriteRenderer
		if (spriteRenderer != null)
			spriteRenderer.sprite = s[imageIndex].sprite;

		if (stars != null)
			stars.GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", s[particleSystemImageIndex].sprite.texture);
	}

	private void SetFireMode(int fireMode)
	{
		if (!isFire)
			return;

		// A SpriteRenderer is required on this object whenever isFire is set.
		spriteRenderer.material.SetInt("_FireMode", fireMode);
	}
}
