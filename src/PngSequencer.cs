/*
 * Cycles the renderer's texture through kontjes at 15 frames per second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PngSequencer : MonoBehaviour
{
	[SerializeField]
	private List<Texture2D> kontjes;

	private float framepersec = 15f;

	[SerializeField]
	private MeshRenderer renderer;

	private void Update()
	{
		// With 30 textures at time 2.5 s: 37.5 % 30 = 7.5, truncated to index 7.
		int index = (int)(Time.time * framepersec % kontjes.Count);
		renderer.material.mainTexture = kontjes.ElementAt(index);
	}
}
