/*
 * Serializable x, y, z holder that converts implicitly to and from Unity's Vector3 in both
 * directions.
 */
using UnityEngine;

[System.Serializable]
public class Vec3 {
    public float x, y, z;
    public Vec3 (float x, float y, float z){
        this.x = x;
        this.y = y;
        this.z = z;
    }
    public static implicit operator Vec3(Vector3 v3){
        return new Vec3(v3.x,v3.y, v3.z);
    }
    public static implicit operator Vector3(Vec3 vec3){
        return new Vector3(vec3.x,vec3.y, vec3.z);
    }
}
