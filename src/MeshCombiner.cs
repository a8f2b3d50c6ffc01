/*
 * Merges the given mesh filters into one new mesh in world space. When colors are given, colors[i]
 * is written to every vertex of filter i's shared mesh, which changes that shared asset. The
 * merged mesh then has all of its vertices set to red.
 */
using UnityEngine;


using System.Collections.Generic;



public class MeshCombiner : MonoBehaviour

{
	
	public static Mesh CombineMeshes(List<MeshFilter> meshFilters, List<Color> colors = null)
	{
		
		CombineInstance[] combine = new CombineInstance[meshFilters.Count];
			
		for(int i = 0; i < meshFilters.Count; i += 1)
		{
			combine[i].mesh = meshFilters[i].sharedMesh;
			// The localToWorldMatrix bakes each filter's position, rotation and scale into the
			// merged vertices.
			combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
			
			if(colors != null)
			{
				
				Color[] buildColors = new Color[combine[i].mesh.vertexCount];
				
				for(int j = 0; j < buildColors.Length; j += 1)
				{
					buildColors[j] = colors[i];	
				}
				
				combine[i].mesh.SetColors(new List<Color>(buildColors));
				
			}
		}
		
		Mesh newMesh = new Mesh();
		newMesh.CombineMeshes (combine);

		Color[] newColors = new Color[newMesh.vertexCount];
		
		for(int j = 0; j < newColors.Length; j += 1)
		{
			newColors[j] = Color.red;
		}

		newMesh.SetColors(new List<Color>(newColors));

		return newMesh;
	}
	
}
