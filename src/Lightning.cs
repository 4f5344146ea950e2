/*
 * Draws a jagged bolt between points_[0] and points_[1] as a ribbon of six camera-facing quads.
 * Start builds the mesh and its fixed triangles once. Each Update rebuilds the quads with random
 * sideways jitter and a random sixteenth of the texture, then welds neighbouring edges.
 */
using UnityEngine;

public class Lightning : MonoBehaviour {

    public Material material_;
    public Camera camera_;

    private Mesh mesh_;
    private Vector3[] points_ = new Vector3[2];

    private Vector3[] vertices_ = new Vector3 [ 4 * 6 ];
    private Vector2[] uvs_ = new Vector2 [ 4 * 6 ];

    private const int NumSegments = 6;
    private const int NumTextures = 16;


	void Start () {
	
        mesh_ = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh_;


        points_[0] = Vector3.zero;
        points_[1] = new Vector3(1,-1,0.5f)  * 20;

        // Vertices are assigned before triangles so every index refers to an existing vertex.
        mesh_.vertices = vertices_;
        mesh_.uv = uvs_;
        // Quad i uses vertices 4i to 4i+3 as two triangles, e.g. quad 1 gives 4,5,6 and 6,5,7.
        int[] triangles = new int[3 * 2 * NumSegments];

        for(int i = 0; i < NumSegments; ++i ) {

            int ti = 3 * 2 * i;
            int vi = 4 * i;

            triangles[ ti + 0] = vi + 0;
            triangles[ ti + 1] = vi + 1;
            triangles[ ti + 2] = vi + 2;

            triangles[ ti + 3] = vi + 2;
            triangles[ ti + 4] = vi + 1;
            triangles[ ti + 5] = vi + 3;

        }

        mesh_.triangles = triangles;
	}

	void Update () {

        Vector3 direction = points_[1] - points_[0];

        float length =  direction.magnitude;

        if( length > 0.001f) {
        
            direction /= length;

            length /= NumSegments;

            Vector3 start = points_[0];
            // Each earlier segment is re-aimed at the end point and given the remaining distance
            // over the segments left, e.g. after segment 0 it is divided by 5.
            for(int i = 0; i < NumSegments-1; ++ i ) {

                start = addRectangle( i, start, direction, length, 0.2f, 10);
                direction = points_[1] - start;
                length = direction.magnitude;
                direction /= length;

                length /=  ( NumSegments -i - 1);
            }

            // The last segment has zero jitter so it lands exactly on points_[1].
            addRectangle(NumSegments - 1, start, direction, length, 0, 10);

            correctRectangles(NumSegments);


            mesh_.vertices = vertices_;
            mesh_.uv = uvs_;
        }

	}

    void calcCoordinate( out Vector3 xaxis, out Vector3 yaxis, out Vector3 zaxis, Vector3 start, Vector3 direction) {

        zaxis = direction;

        // z runs along the segment and y toward the camera, so the quad's width along x faces the
        // viewer.
        yaxis = (camera_.transform.position - start).normalized;
        xaxis = Vector3.Cross( yaxis, zaxis);
        yaxis = Vector3.Cross( zaxis, xaxis);
    }

    Vector3 addRectangle( int index, Vector3 start, Vector3 direction, float length, float jitterMax, float w ) {

        Vector3 zaxis, yaxis, xaxis;
        calcCoordinate(out xaxis, out yaxis, out zaxis, start, direction);

        Vector3 end = start + direction;
        end += xaxis * Random.Range(-jitterMax, jitterMax);

        direction = (end - start).normalized;

        end = start + direction * length;

        Vector3 ofs = xaxis*w*0.5f;

        index *= 4;

        vertices_[ index + 0 ] = start + ofs;
        vertices_[ index + 1 ] = start - ofs;

        vertices_[index + 2 ]  = end + ofs;
        vertices_[index + 3 ] = end - ofs;


        // Integer Random.Range excludes the maximum, so textureno is 0 to 15, picking one of
        // sixteen texture strips.
        int textureno = Random.Range(0,NumTextures);

        float textureblock = 1.0f/NumTextures;

        float x0 = textureblock * textureno;
        float x1 = x0 + textureblock;

        uvs_[index + 0] = new Vector2(x0, 1);

        uvs_[index + 1] = new Vector2(x1 , 1);

        uvs_[index + 2] = new Vector2(x0, 0);

        uvs_[index + 3] = new Vector2(x1, 0);
        return end;
    }

    void correctRectangles(int numRectangles ) {

        for(int i = 0; i < (numRectangles-1); ++i ) {

            int index0 = i*4;
            int index1 = (i+1)*4;

            Vector3 v0 = vertices_[index0+2];
            Vector3 v1 = vertices_[index1+0];

            Vector3 t = (v0 + v1) * 0.5f;


            Vector3 u0 = vertices_[index0+3];
            Vector3 u1 = vertices_[index1+1];

            Vector3 u = (u0 + u1) * 0.5f;

            // Shared edges are moved to their midpoint, joining quad i's far edge to quad i+1's
            // near edge.
            vertices_[index0 +2] = vertices_[index1+0] = t;
            vertices_[index0 +3] = vertices_[index1+1] = u;

        }
    }
}
