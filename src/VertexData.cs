/*
 * Holds an array of vertex positions in one public field.
 */
using UnityEngine;

public class VertexData {
	public Vector3[]	permaVerts;
}
