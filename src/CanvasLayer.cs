/*
 * Sorting order of the menu canvases that change with the screen (0, 10, 20, 30 or 50, set by
 * PanelsManager per screen). Each CanvasLayer registers its canvas; SetLayer applies the order to
 * all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class CanvasLayer : MonoBehaviour
{
	private static readonly List<CanvasLayer> _arrayLayers = new List<CanvasLayer>();

	[SerializeField] private Canvas _canvas;

	private void Awake()
	{
		_arrayLayers.Add(this);
	}

	private void OnDestroy()
	{
		_arrayLayers.Remove(this);
	}

	public static void SetLayer(int layer)
	{
		foreach (CanvasLayer canvasLayer in _arrayLayers)
		{
			canvasLayer._canvas.sortingOrder = layer;
		}
	}
}
