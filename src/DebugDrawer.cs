/*
 * Collects debug vectors and points that callers queue during play and draws them as editor lines
 * in this component's Update, then clears both lists. A queued shape is therefore drawn once, in
 * the next Update of this component, and must be queued again to stay visible. The single instance
 * is created on first access.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugDrawer : MonoBehaviour {
	
	/// <summary>
	/// A line from position to position + vector.
	/// </summary>
	private class VectorAndPosition
	{
		public Vector3 position;
		public Vector3 vector;
		public Color color;
		
		public VectorAndPosition(Vector3 _position, Vector3 _vector, Color _color)
		{
			position = _position;
			vector = _vector;
			color = _color;
		}
	}
	
	/// <summary>
	/// A point drawn as a small three-axis cross.
	/// </summary>
	private class Point
	{
		public Vector3 position;
		public Color color;
		
		public Point(Vector3 _position, Color _color)
		{
			position = _position;
			color = _color;
		}
	}
	
	private List<VectorAndPosition> vectors;
	private List<Point> points;
	
	private static DebugDrawer instance;
	/// <summary>
	/// Runs when AddComponent creates the component, so both lists exist before the first Update.
	/// </summary>
	private DebugDrawer()
	{
		vectors = new List<VectorAndPosition>();
		points = new List<Point>();
	}
	
	public static DebugDrawer Instance {
        get {
            if (instance == null) {
                // Creates an unnamed GameObject to host the component; the instance is reused on
                // every later access.
                instance = new GameObject().AddComponent<DebugDrawer>();
            }
            return instance;
        }
    }
	
	// Update is called once per frame
	void Update () {
		
		for (int i = 0; i < vectors.Count; i++)
		{
			Debug.DrawLine(vectors[i].position, vectors[i].position + vectors[i].vector, vectors[i].color);
		}
		
		for (int i = 0; i < points.Count; i++)
		{
			// Each point becomes three 0.2-unit lines along the Y, X and Z axes, centred on the
			// point.
			Debug.DrawLine(new Vector3(points[i].position.x, points[i].position.y-0.1f, points[i].position.z), new Vector3(points[i].position.x, points[i].position.y + 0.1f, points[i].position.z), points[i].color);
			Debug.DrawLine(new Vector3(points[i].position.x-0.1f, points[i].position.y, points[i].position.z), new Vector3(points[i].position.x + 0.1f, points[i].position.y, points[i].position.z), points[i].color);
			Debug.DrawLine(new Vector3(points[i].position.x, points[i].position.y, points[i].position.z-0.1f), new Vector3(points[i].position.x, points[i].position.y, points[i].position.z + 0.1f), points[i].color);
		}
		
		// Clearing after drawing makes every request last a single frame.
		vectors.Clear();
		points.Clear();
	}
	
	#region drawer functions
	public void DrawVector(Vector3 _position, Vector3 _vector, Color _color)
	{
		vectors.Add(new VectorAndPosition(_position,_vector,_color));
	}
	
	public void DrawPoint(Vector3 _position, Color _color)
	{
		points.Add(new Point(_position, _color));
	}
	#endregion
}
