// Stand-in for Unity's engine: Camera (orthographic, no scaling: a screen point is the world point at the camera plus (x, y)).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + position.x, c.y + position.y, c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(position.x - c.x, position.y - c.y, position.z - c.z);
		}

		/// <summary>A ray along +z from the camera's plane through that point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + position.x, c.y + position.y, c.z), new Vector3(0, 0, 1));
		}
	}
}
