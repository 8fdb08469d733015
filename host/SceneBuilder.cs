// The start: builds in code the scene that Unity's scene file held, then lets the game's own start-up run.
// Each area of the game adds its objects in its own Scene<Area>.cs (a part of this class).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public partial class SceneBuilder
{
	public Canvas UICanvas;
	public Camera UICamera;
	public ScreenFacade Facade;
	public GameData Data;

	readonly List<GameObject> _roots = new List<GameObject>();

	public static string DataDir { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }

	/// <summary>Builds the whole scene and activates it, as loading the scene does.</summary>
	public static SceneBuilder Build()
	{
		EngineLoop.Reset();
		SceneBuilder b = new SceneBuilder();
		b.BuildScreens();
		b.BuildData();
		b.BuildLevels();
		b.BuildEnvironment();
		b.BuildChest();
		b.BuildMerge();
		b.BuildFtue();
		b.BuildRewards();
		b.Activate();
		return b;
	}

	/// <summary>A new object; top-level objects stay inactive until the scene is activated, so every field is set before Awake.</summary>
	public GameObject Make(string name, Transform parent = null, bool rect = false)
	{
		GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		if (parent == null)
		{
			go.SetActive(false);
			_roots.Add(go);
		}
		else
		{
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	/// <summary>A prefab waits switched off outside the scene's roots; the copies the game makes of it are live.</summary>
	public static GameObject MakePrefab(string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		return prefab;
	}

	public T Add<T>(GameObject go) where T : Component
	{
		T component = go.AddComponent<T>();
		Wire(component);
		return component;
	}

	/// <summary>Gives every empty serialized engine reference of the component a child object of its own, named as the field.</summary>
	public void Wire(Component component)
	{
		foreach (FieldInfo field in SerializedFields.Fields(component.GetType()))
		{
			if (field.GetValue(component) is UnityEngine.Object existing && existing != null)
			{
				continue;
			}
			Type type = field.FieldType;
			if (type == typeof(Camera))
			{
				field.SetValue(component, UICamera);
				continue;
			}
			if (type.Assembly != typeof(GameObject).Assembly || type.IsAbstract)
			{
				continue;
			}
			if (type == typeof(GameObject))
			{
				field.SetValue(component, Make(field.Name, component.transform, true));
			}
			else if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject child = Make(field.Name, component.transform, true);
				field.SetValue(component, type == typeof(Transform) || type == typeof(RectTransform) ? child.transform : child.AddComponent(type));
			}
		}
	}

	public void ApplyData(object target, string dataFile)
	{
		JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(DataDir, dataFile + ".json")), target);
	}

	/// <summary>The scene object of a type, active or not (screens wait inactive under the canvas).</summary>
	public T Find<T>() where T : Component
	{
		foreach (GameObject root in _roots)
		{
			T found = root.GetComponentInChildren<T>(true);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>Blank placeholder art under the name the scene's sprite had.</summary>
	public static Sprite NamedSprite(string name)
	{
		Sprite sprite = new Sprite();
		sprite.name = name;
		return sprite;
	}

	/// <summary>A clip of that length; with eventFunction, its animation event calls that method at eventTime.</summary>
	public static AnimationClip NamedClip(string name, float length, string eventFunction = null, float eventTime = 0f)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		if (eventFunction != null)
		{
			AnimationEvent animationEvent = new AnimationEvent();
			animationEvent.time = eventTime;
			animationEvent.functionName = eventFunction;
			clip.AddEvent(animationEvent);
		}
		return clip;
	}

	/// <summary>Gives an Animation that has no clip a clip of that length.</summary>
	public static void SetClip(Animation animation, string clipName, float length)
	{
		if (animation == null || animation.clip != null)
		{
			return;
		}
		AnimationClip clip = NamedClip(clipName, length);
		animation.AddClip(clip, clipName);
		animation.clip = clip;
	}

	void Activate()
	{
		foreach (GameObject root in _roots)
		{
			root.SetActive(true);
		}
	}
}
