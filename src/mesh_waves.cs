/*
 * Animates a mesh as waves. Each frame every vertex's height is replaced by a sine value from a
 * one-degree lookup table, with the phase set by time and vertex index, and normals are
 * recalculated.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class mesh_waves : MonoBehaviour
{
	public float waves_heightor = 0.25f;
	
	public float waves_speedor = 12f;

	private float[] sin_table;

	public virtual void Start()
	{
		sin_table = new float[360];
		for (int i = 0; i < 360; i++)
		{
			sin_table[i] = Mathf.Sin(0.017453292f * i);
		}
	}

	public virtual void Update()
	{
		Mesh mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).sharedMesh;
		Vector3[] vertices = mesh.vertices;
		for (int v = 0; v < Extensions.get_length(vertices); v++)
		{
			Vector3 vertex = vertices[v];
			// The phase wraps into [0, 2π) and is floored to whole degrees; for example a phase of
			// 1 radian gives index 57.
			int angle = (int)Mathf.Floor(57.29578f * Mathf.Repeat((this.waves_speedor * Time.time) + (v * 2f), 6.2831855f));
			vertex.y = sin_table[angle] * this.waves_heightor;
			vertices[v] = vertex;
		}
		mesh.vertices = vertices;
		mesh.RecalculateNormals();
	}

	public virtual void Main()
	{
	}
}
