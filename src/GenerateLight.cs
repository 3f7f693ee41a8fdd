using UnityEngine;


public class GenerateLight : MonoBehaviour {

    public int index;
    /// <summary>
    /// Packed into one Vector4 as (x, y, tx, ty): scale first, then offset.
    /// </summary>
    public float x, y, tx, ty;

	// Use this for initialization
	void Start () {

        Renderer r = GetComponent<Renderer>();
        // Both values are set once at Start and are not kept in step with later lightmap changes.
        r.lightmapIndex = index;
        r.lightmapScaleOffset = new Vector4(x,y,tx,ty);
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
