// Stand-in for Managed DirectX (Microsoft.DirectX): only the math types the game calls.
namespace Microsoft.DirectX
{
	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}
	}

	/// <summary>
	/// The 2D part of a transform, which is all the game reads or writes.
	/// </summary>
	public struct Matrix
	{
		public float M11, M12, M21, M22;

		/// <summary>
		/// Makes this a scaling matrix; z has no member here because nothing reads it.
		/// </summary>
		public void Scale(float x, float y, float z)
		{
			M11 = x;
			M12 = 0;
			M21 = 0;
			M22 = y;
		}
	}
}
