/*
 * Wraps Unity assets in holders that load on first access and drop their cached reference after 30
 * seconds of real time without access. Each typed accessor loads from a fixed Resources folder
 * when the cache is null and stamps the access time. OnUpdate clears the cache, so the next read
 * loads it again. A material can be copied and given the texture of a CAssetTexture. A sprite
 * comes from a spritesheet load through SResources, a sub-rectangle of a texture, or a direct
 * load.
 */
using System;
using UnityEngine;


public abstract class CAsset
{
	protected string m_filename;
	/// <summary>
	/// Holds the Time.realtimeSinceStartup value of the last access and starts at 0; only the
	/// subclass accessors set it, and OnUpdate reads it to decide when the cache expires.
	/// </summary>
	protected float m_lastUseTime;


	public string Filename { get { return m_filename; } }
	public float LastUseTime { get { return m_lastUseTime; } }


	public CAsset(string filename)
	{
		m_filename = filename;
	}


	public abstract bool IsAssetLoaded();
	internal abstract void OnUpdate();
}


public class CAsset<T> : CAsset
	where T : UnityEngine.Object
{
	protected T m_asset;


	public CAsset(string filename)
		: base(filename)
	{
	}


	public override bool IsAssetLoaded()
	{
		return m_asset != null;
	}


	/// <summary>
	/// Clears only this reference and does nothing unless something calls it. An asset last read at
	/// 100 s is dropped by the first call after 130 s, and its accessor reloads it on the next
	/// read.
	/// </summary>
	internal override void OnUpdate()
	{
		// Free memory after timeout
		if (Time.realtimeSinceStartup > this.LastUseTime + 30f)
		{
			m_asset = null;
		}
	}
}


public class CAssetTexture : CAsset<UnityEngine.Texture>
{
	private bool m_specialSurfacesTopWet;


	public UnityEngine.Texture Texture
	{
		get
		{
			if (m_asset == null)
			{
				// The wet surface texture is generated by SResources instead of loaded, and it is
				// generated again after each timeout.
				if (m_specialSurfacesTopWet)
				{
					m_asset = SSingleton<SResources>.Inst.GenerateTxSurfacesTopWet();
				}
				else
				{
					m_asset = Resources.Load("Textures/" + m_filename) as Texture;
				}
			}

			this.m_lastUseTime = Time.realtimeSinceStartup;
			return m_asset;
		}
	}


	internal CAssetTexture(string filename, bool specialSurfacesTopWet = false)
		: base(filename)
	{
		m_specialSurfacesTopWet = specialSurfacesTopWet;
	}
}


public class CAssetMaterial : CAsset<UnityEngine.Material>
{
	private CAssetTexture m_texture;


	public UnityEngine.Material Material
	{
		get
		{
			if (m_asset == null)
			{
				m_asset = Resources.Load("Materials/" + m_filename) as Material;
				if (m_texture != null)
				{
					// Uses a copy of the loaded material, so setting mainTexture does not change
					// the material that Resources returned. Reading m_texture.Texture also renews
					// the texture's own timeout.
					m_asset = new Material(m_asset) { mainTexture = m_texture.Texture };
				}
			}

			this.m_lastUseTime = Time.realtimeSinceStartup;
			return m_asset;
		}
	}


	internal CAssetMaterial(string materialFilename, string textureName)
		: base(materialFilename)
	{
		if (textureName != null)
		{
			m_texture = SResources.GetTexture(textureName);
		}
	}
}


public class CAssetSprite : CAsset<UnityEngine.Sprite>
{
	private string m_spriteName;
	public Rect m_spriteRect;


	public string SpriteName { get { return m_spriteName; } }
	public UnityEngine.Sprite Sprite
	{
		get
		{
			this.m_lastUseTime = Time.realtimeSinceStartup;

			if (m_asset == null)
			{
				// A named sprite is loaded through the spritesheet loader, which receives this
				// holder; the internal setter below lets other code assign the sprite.
				if (m_spriteName != null)
				{
					SSingleton<SResources>.Inst.LoadSpritesheet(this);
				}
				else if (m_spriteRect != new Rect(0f, 0f, 0f, 0f))
				{
					// Load the sprite with a custom rect
					Texture2D tx = SResources.GetTexture(m_filename).Texture as Texture2D;
					// The y axis is flipped because the stored rect counts from the top of the
					// texture and Sprite.Create counts from the bottom. With a texture height of
					// 256 and a rect with y 32 and height 64, yMax is 96 and the sprite rect
					// starts at y 160.
					m_asset = Sprite.Create(tx, new Rect(m_spriteRect.x, tx.height - m_spriteRect.yMax, m_spriteRect.width, m_spriteRect.height), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect);
				}
				else
				{
					m_asset = Resources.Load<Sprite>("Textures/" + m_filename);
				}

				// A failed load leaves the cache null, so every later read tries again and logs
				// again.
				if (m_asset == null)
				{
					Debug.LogError("Sprite not found in " + this.GetHashCode() + " : '" + m_filename + ":" + m_spriteName + "' \n");
				}
			}
			
			return m_asset;
		}

		internal set
		{
			this.m_lastUseTime = Time.realtimeSinceStartup;
			m_asset = value;
		}
	}


	internal CAssetSprite(string textureName, string spriteName = null, Rect spriteRect = default(Rect))
		: base(textureName)
	{
		m_spriteName = spriteName;
		m_spriteRect = spriteRect;
	}
}


public class CAssetAudioClip : CAsset<UnityEngine.AudioClip>
{
	public UnityEngine.AudioClip AudioClip
	{
		get
		{
			this.m_lastUseTime = Time.realtimeSinceStartup;

			if (m_asset == null) // Else not loaded or loaded but released by asset timeout
			{
				// A holder with no filename returns null without logging, and its use time is
				// still stamped.
				if (m_filename == null)
					return null;
				m_asset = Resources.Load("Sounds/" + m_filename) as AudioClip;
				if (m_asset == null)
				{
					Debug.LogError("Cannot load resource '" + m_filename + "'\n");
				}
			}

			return m_asset;
		}
	}


	internal CAssetAudioClip(string name)
		: base(name)
	{
	}
}
