/*
 * Holds a 2D position, a rotation in degrees about z and a scale, and converts them to and from a
 * Unity 4x4 matrix. The matrix property composes them with z fixed at 0 and z-scale at 1;
 * DecomposeMatrix reads them back from a matrix.
 */
using UnityEngine;
using UI=UnityEngine.UI;
using SVGImporter;
using SVGImporter.Utils;
using SVGImporter.Rendering;

namespace SVGImporter.Rendering
{
	[System.Serializable]
	public class SVGTransform2D : System.ICloneable {

		[SerializeField]
		protected Vector2 _position;
		[HideInInspector]
		public Vector2 position{get{return _position;}set{if(_position == value)return;_position = value;}}

		[SerializeField]
		protected float _rotation;
		public float rotation{get{return _rotation;}set{if(_rotation == value)return;_rotation = value;}}

		[SerializeField]
		protected Vector2 _scale = Vector2.one;
		public Vector2 scale{get{return _scale;}set{if(_scale == value)return;_scale = value;}}

		public SVGTransform2D()
		{
			_position = Vector2.zero;
			_rotation = 0f;
			_scale = Vector2.one;
		}

		public SVGTransform2D(Vector2 position,float rotation,Vector2 scale)
		{
			_position = position;
			_rotation = rotation;
			_scale = scale;
		}

		public SVGTransform2D(SVGTransform2D transform)
		{
			// A null source leaves the field defaults: zero position and rotation, unit scale.
			SetTransform(transform);
		}
		
		public Matrix4x4 matrix{get{return Matrix4x4.TRS(new Vector3(_position.x,_position.y,0),Quaternion.Euler(0,0,_rotation), new Vector3(_scale.x,_scale.y,1f));}}

		public object Clone()
		{
			return new SVGTransform2D(_position,_rotation,_scale);
		}

		public void SetTransform(SVGTransform2D transform)
		{
			if(transform == null) return;

			_position = transform._position;
			_rotation = transform._rotation;
			_scale = transform._scale;
		}

		public void Reset()
		{
			_position = Vector2.zero;
			_rotation = 0f;
			_scale = Vector2.one;
		}

		public void TRS(Vector2 position,float rotation,Vector2 scale)
		{
			_position = position;
			_rotation = rotation;
			_scale = scale;
		}

		public bool Compare(SVGTransform2D transform)
		{
			if(transform == null) return false;
			return _position == transform._position && _rotation == transform._rotation && _scale == transform._scale;
		}

		public static SVGTransform2D DecomposeMatrix(Matrix4x4 matrix)
		{
			Vector2 position = new Vector2(matrix[0,3],matrix[1,3]);
			// Rotation is found by building a quaternion with the matrix's third column as forward
			// and second column as up, then taking its z Euler angle.
			float rotation = Quaternion.LookRotation(new Vector3(matrix[0,2],matrix[1,2],matrix[2,2]),new Vector3(matrix[0,1],matrix[1,1],matrix[2,1])).eulerAngles.z;
			// Scale is the length of the first and second columns, so a column of (0, 3) gives 3.
			Vector2 scale = new Vector2(new Vector2(matrix[0,0],matrix[1,0]).magnitude,new Vector2(matrix[0,1],matrix[1,1]).magnitude);
			return new SVGTransform2D(position,rotation,scale);
		}
	}
}
