/*
 * Rotates UVs around mRotationCenter at mfSpeed degrees per second by writing a matrix to the
 * shared material's _Rotation property.
 */
using UnityEngine;

public class MatrixRotateUV : MonoBehaviour {
    public float mfSpeed = 10;
    public Vector2 mRotationCenter = new Vector2(0.5f, 0.5f);

	void Start () {
	    
	}
	
	void Update ()
	{
	    Quaternion q = Quaternion.Euler(0, 0, Time.time*mfSpeed);
        Matrix4x4 m1 = Matrix4x4.TRS(Vector3.zero, q, Vector3.one);

        Matrix4x4 m2 = Matrix4x4.TRS(-mRotationCenter, Quaternion.identity, Vector3.one);

        Matrix4x4 m3 = Matrix4x4.TRS(mRotationCenter, Quaternion.identity, Vector3.one);

        // Read right to left: move the centre to the origin, rotate, then move it back.
        GetComponent<Renderer>().sharedMaterial.SetMatrix("_Rotation", m3 * m1 * m2);
	}
}
