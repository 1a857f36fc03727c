/*
 * Spawns one prefab for each pixel of a texture whose RGB matches a mapping entry, placed on a
 * grid in world units shifted by XOffset and YOffset. GeneratePrefabs reads all the pixels at once
 * and, for each pixel, uses the first matching ColorMapping entry. Each instance goes under that
 * entry's Container, or under DefaultContainer, or stays at the scene root if both are null.
 */
using UnityEngine;
using System.Collections.Generic;


namespace LantaNor
{
	public class RFPixelsToGameObjects : MonoBehaviour
	{
		[System.Serializable]
		public class PixelPrefabData
		{

			public GameObject Prefab;
			public Color32 Color;
			public Transform Container;

			public bool isColor(Color32 col)
			{
				// Alpha is ignored, so colors that differ only in transparency match the same
				// entry.
				return (col.r == this.Color.r && col.g == this.Color.g && col.b == this.Color.b);
			}

		}

		public List<PixelPrefabData> ColorMapping = new List<PixelPrefabData>();

		public Texture2D SourceTexture;

		public float XOffset;
		public float YOffset;

		public Transform DefaultContainer;

		// Use this for initialization
		void Start()
		{

		}

		public void GeneratePrefabs()
		{
			Color32[] colors = SourceTexture.GetPixels32();

			int width = SourceTexture.width;
			int height = SourceTexture.height;

			for (int x = 0; x < width; ++x)
			{

				for (int y = 0; y < height; ++y)
				{
					// GetPixels32 stores rows from the bottom up, so y=0 is the bottom row. With
					// width 4, pixel (1,2) is index 9.
					int idx = (y * width) + x;

					Color32 pixColor = colors[idx];
					for (int i = 0; i < ColorMapping.Count; ++i)
					{
						PixelPrefabData d = ColorMapping[i];
						if (d.isColor(pixColor))
						{
							GameObject spawned = GameObject.Instantiate<GameObject>(d.Prefab, new Vector3(x + this.XOffset, y + this.YOffset, 0), Quaternion.identity);


							Transform container = d.Container;
							if (container == null)
							{
								container = DefaultContainer;
							}

							if (container != null)
							{
								// Passing false keeps the spawn coordinates as local values, so
								// the position becomes relative to the container.
								spawned.transform.SetParent(container, false);
							}
							// The first matching entry wins, and any later entries with the same
							// color are ignored.
							break;
						}
					}
				}
			}



		}

	}
}
