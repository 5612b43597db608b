/*
 * Animates the attached mesh as a wave: Start caches the mesh, the collider and the original
 * vertices, and each Update rebuilds every vertex from that cached copy, so offsets never
 * accumulate.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshCollider))]

public class WaveGenerator : MonoBehaviour {

	private const float TwoPi = Mathf.PI * 2;
	private 	  Mesh 		_mesh;
	private 	  MeshCollider	_meshCollider;
	private		  Vector3[] 	_initialOceanVerticePositions;
	public 		  float		WaveFrequency=1;
	public 		  float		WaveAmplitude=1;

	// Use this for initialization
	public void Start () {
		_mesh = GetComponent<MeshFilter>().mesh;
		_meshCollider = GetComponent<MeshCollider>();
		_initialOceanVerticePositions = _mesh.vertices;
	}
		
	void Update () {
		// Angular speed in radians per second.
		float multipliedTime = WaveFrequency * TwoPi;
		Vector3[] verticePositions = new Vector3 [_mesh.vertices.Length];

		for (int vId = 0; vId < verticePositions.Length; vId++) {
			Vector3 verticePosition = _initialOceanVerticePositions [vId];
			// Phase adds time times 2π·frequency to x+y+z, so at frequency 1 each vertex completes
			// one cycle per second, swinging by ±amplitude.
			verticePosition.y += Mathf.Sin (Time.time * multipliedTime +_initialOceanVerticePositions [vId].x 
													  +_initialOceanVerticePositions [vId].y 
													  +_initialOceanVerticePositions [vId].z
											) * WaveAmplitude;
			verticePositions [vId] = verticePosition;
		}

		_mesh.vertices = verticePositions;
		_mesh.RecalculateNormals ();

		// This is done to apply the new shape to the mesh collider.
		_meshCollider.sharedMesh = null;
		_meshCollider.sharedMesh = _mesh;
    }
}
