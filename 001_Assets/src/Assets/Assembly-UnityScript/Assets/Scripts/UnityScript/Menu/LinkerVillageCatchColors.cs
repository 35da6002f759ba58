/*
 * Six color arrays, each pre-sized to five default (zero) entries for serialization.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class LinkerVillageCatchColors
{
	public Color[] colors1;

	public Color[] colors2;

	public Color[] colors3;

	public Color[] colors4;

	public Color[] colors5;

	public Color[] colors6;

	public LinkerVillageCatchColors()
	{
		this.colors1 = new Color[5];
		this.colors2 = new Color[5];
		this.colors3 = new Color[5];
		this.colors4 = new Color[5];
		this.colors5 = new Color[5];
		this.colors6 = new Color[5];
	}
}
