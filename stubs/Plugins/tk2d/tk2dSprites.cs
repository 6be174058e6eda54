// Stand-in for 2D Toolkit: sprites and sprite collections (no rendering; the Renderer's bounds follow the size).
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public Vector2 size;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
		return -1;
	}
}

public static class tk2dSystem
{
	public static string CurrentPlatform = "";
}

public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] int spriteId;
	[SerializeField] Vector3 _scale = Vector3.one;
	[SerializeField] Color _color = Color.white;
	Vector2 nativeSize;
	tk2dSpriteDefinition placeholder;

	public tk2dSpriteCollectionData Collection { get { return collection; } }
	/// <summary>
	/// Setting the colour only stores it, since nothing is drawn in this stub; 2D Toolkit also
	/// rebuilds the sprite's mesh colours.
	/// </summary>
	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; UpdateBounds(); } }

	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			if (collection != null && spriteId >= 0 && spriteId < collection.spriteDefinitions.Length) return collection.spriteDefinitions[spriteId];
			return placeholder ?? (placeholder = new tk2dSpriteDefinition { name = name, size = nativeSize });
		}
	}

	// Before Awake a renderer put on by the scene or prefab gives the size of a sprite without a definition.
	public void Awake()
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null) nativeSize = new Vector2(r.localBounds.size.x / Div(_scale.x), r.localBounds.size.y / Div(_scale.y));
		UpdateBounds();
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		collection = newCollection;
		int id = newCollection != null ? newCollection.GetSpriteIdByName(spriteName) : -1;
		spriteId = id;
		if (id < 0) placeholder = new tk2dSpriteDefinition { name = spriteName, size = nativeSize };
		UpdateBounds();
	}

	protected virtual Vector2 BaseSize { get { return CurrentSprite.size; } }

	// Local bounds, centred on the object.
	public Bounds GetUntrimmedBounds()
	{
		Vector2 s = BaseSize;
		return new Bounds(Vector3.zero, new Vector3(s.x * _scale.x, s.y * _scale.y, 0f));
	}

	protected void UpdateBounds()
	{
		Renderer r = GetComponent<Renderer>();
		if (r == null) r = gameObject.AddComponent<MeshRenderer>();
		r.localBounds = GetUntrimmedBounds();
	}

	static float Div(float v) { return v == 0f ? 1f : v; }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions;

	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; UpdateBounds(); } }

	protected override Vector2 BaseSize { get { return _dimensions; } }
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions;

	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; UpdateBounds(); } }

	protected override Vector2 BaseSize { get { return _dimensions; } }
}
