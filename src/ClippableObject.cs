using UnityEngine;

/// <summary>
/// Marks the scroll content whose rect clips the animated icons inside it.
/// </summary>
public class Content : MonoBehaviour
{
	public bool Contains(Vector3 worldPoint)
	{
		var rt = (RectTransform)transform;
		return rt.rect.Contains(rt.InverseTransformPoint(worldPoint));
	}
}

/// <summary>
/// Shows its renderer only while the renderer's centre is inside the Content rect.
/// </summary>
public class ClippableObject : MonoBehaviour
{
	public Content Content;

	Renderer render;

	void Awake()
	{
		render = GetComponent<Renderer>();
	}

	void LateUpdate()
	{
		if (render != null && Content != null)
			render.enabled = Content.Contains(render.bounds.center);
	}
}
