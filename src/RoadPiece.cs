/*
 * Holds the start and end state of one road segment and turns it into a flat strip mesh plus two
 * vertical edge-wall meshes used as colliders. GenerateRoad sweeps both edges from start to end in
 * MeshCount steps while turning gradually, then shifts the vertices so the strip ends exactly on
 * the requested edge points. It also records each cross-section's centre in RoadPath and a halfway
 * cross-section in MidPosLeft and MidPosRight.
 */
using System.Collections.Generic;
using UnityEngine;
using Kit;

public class RoadPiece {
	
	public Vector2 BeginPos;
    public Vector2 BeginForward;
    /// <summary>
    /// Half-width: each edge lies this far from the centre line.
    /// </summary>
    public float BeginWidth;
    public Vector2 MidPosLeft;
    public Vector2 MidPosRight;
    public Vector2 EndPos;
    public Vector2 EndForward;
    public float EndWidth;
    public int MeshCount;
	public GameObject RoadOject;
    public Mesh RoadMesh;
    public Mesh ColiderLeft;
    public Mesh ColiderRight;
    public bool IsForward;
    /// <summary>
    /// Centre of each cross-section after the start one, so MeshCount points; the shared start
    /// point is not repeated between pieces.
    /// </summary>
    public List<Vector2> RoadPath;

	public RoadPiece() {

	}
    /// <summary>
    /// gen Mesh
    /// </summary>
    public void GenerateRoad() {
        GenerateRoad(BeginPos, BeginForward, BeginWidth, EndPos, EndForward, EndWidth, MeshCount);
    }

    /// <summary>
    /// Repeats the corners (0,0), (1,0), (0,1), (1,1) over each run of four vertices, which is two
    /// cross-sections, so v goes 0, 1, 0, 1 along the road and the texture runs forward on one
    /// segment and back on the next.
    /// </summary>
    List<Vector2> GenerateUVs(List<Vector3> vertices) {
        List<Vector2> output = new List<Vector2>();

        for (int i = 0; i < vertices.Count; i++) {
            if (i % 4 == 0) {
                output.Add(new Vector2(0f, 0));
            } else if (i % 4 == 1) {
                output.Add(new Vector2(1f, 0));
            } else if (i % 4 == 2) {
                output.Add(new Vector2(0f, 1));
            } else {
                output.Add(new Vector2(1f, 1));
            }
        }

        return output;
    }



    /// <summary>
    /// GenerateRoad
    /// </summary>
    public void GenerateRoad(Vector2 from, Vector2 fromDic,float fromWidth, Vector2 to, Vector2 todic,float toWidth,int count) {

        RoadMesh = new Mesh();
        ColiderLeft = new Mesh();
        ColiderRight = new Mesh();

        RoadPath = new List<Vector2>();

        Vector2 from1, from2, to1, to2;
        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();



        // (-y, x) is the direction turned 90° anticlockwise; the 1 points sit opposite it and the
        // 2 points along it, e.g. forward (0,1) gives from1 = from + (width, 0).
        from1 = from - new Vector2(-fromDic.y, fromDic.x).normalized * fromWidth;
        from2 = from + new Vector2(-fromDic.y, fromDic.x).normalized * fromWidth;
        to1 = to - new Vector2(-todic.y, todic.x).normalized * toWidth;
        to2 = to + new Vector2(-todic.y, todic.x).normalized * toWidth;

        // Per-step heading change: after count steps, del has turned from the start direction to
        // the end direction.
        Vector2 pre = (todic.normalized - fromDic.normalized) / count;
        int vb = 0;
        vertices.Add(new Vector3(from1.x, from1.y, 0));
        vertices.Add(new Vector3(from2.x, from2.y, 0));
        var del = fromDic.normalized;

        for (int i = 0; i < count; i++) {
            Vector2 tmp1 = to1 - from1;
            Vector2 tmp2 = to2 - from2;
            del += pre;
            // Each edge moves along the current heading by its remaining straight distance divided
            // by the remaining steps, e.g. with count 2 half and then the rest; because the
            // heading bends, the edges end near to1 and to2 but not on them.
            from1 += del.normalized * tmp1.magnitude / (count - i);
            from2 += del.normalized * tmp2.magnitude / (count - i);
            vertices.Add(new Vector3(from1.x, from1.y, 0));
            vertices.Add(new Vector3(from2.x, from2.y, 0));
            // Two triangles per quad; vertex 2k is the from1 side and 2k+1 the from2 side of
            // cross-section k.
            triangles.Add(vb); triangles.Add(vb + 1); triangles.Add(vb + 2);
            triangles.Add(vb + 3); triangles.Add(vb + 2); triangles.Add(vb + 1);
            vb += 2;
        }

        #region Coliders
        List<Vector3> addedLeftVertices = new List<Vector3>();
        List<int> addedLeftTriangles = new List<int>();
        List<Vector3> addedRightVertices = new List<Vector3>();
        List<int> addedRightTriangles = new List<int>();
        // Leftover gap between where the sweep ended and the target edge points, split evenly per
        // step.
        var del1 = (to1 - from1) / count;
        var del2 = (to2 - from2) / count;
        // Walls rise from the road plane at z 0 to z -1.
        var Delt = new Vector3(0, 0, -1f);

        addedLeftVertices.Add(vertices[0]);
        addedLeftVertices.Add(vertices[0] + Delt);
        addedRightVertices.Add(vertices[1]);
        addedRightVertices.Add(vertices[1] + Delt);
        // Cross-section i gets i/count of the gap, so section 0 stays put and the last one lands
        // exactly on to1 and to2; the road mesh, RoadPath and walls all use these shifted
        // vertices.
        for (int i = 1; i <= count; i++) {
            var tmp1 = vertices[2 * i];
            tmp1.x += del1.x*i;
            tmp1.y += del1.y * i;
            vertices[2 * i] = tmp1;
            var tmp2 = vertices[2 * i + 1];
            tmp2.x += del2.x * i;
            tmp2.y += del2.y * i;
            vertices[2 * i + 1] = tmp2;
            var midPos = (Vector2)(tmp1 + tmp2)/2;
            RoadPath.Add(midPos);
            addedLeftVertices.Add(vertices[2 * i]);
            addedLeftVertices.Add(vertices[2 * i]+Delt);
            addedRightVertices.Add(vertices[2 * i + 1]);
            addedRightVertices.Add(vertices[2 * i + 1] + Delt);
            // Wall vertices alternate a base vertex and its raised copy, so indices 2i-2 to 2i+1
            // form one wall quad.
            addedLeftTriangles.Add(2 * i - 2); addedLeftTriangles.Add(2 * i - 1); addedLeftTriangles.Add(2 * i);
            addedLeftTriangles.Add(2 * i + 1); addedLeftTriangles.Add(2 * i); addedLeftTriangles.Add(2 * i - 1);
            addedRightTriangles.Add(2 * i - 2); addedRightTriangles.Add(2 * i - 1); addedRightTriangles.Add(2 * i);
            addedRightTriangles.Add(2 * i + 1); addedRightTriangles.Add(2 * i); addedRightTriangles.Add(2 * i - 1);
        }
        // Halfway cross-section: with even count it is section count/2, e.g. count 8 uses 9 for
        // MidPosLeft and 8 for MidPosRight; with odd count it averages the two middle sections,
        // e.g. count 3 averages 3 and 5 for MidPosLeft and 2 and 4 for MidPosRight, so MidPosLeft
        // stays on the from2 side.
        if(count%2 == 0){
            MidPosLeft = vertices[count+1];
            MidPosRight = vertices[count];
        }else{
            MidPosLeft = (vertices[count] + vertices[count+2])/2;
            MidPosRight = (vertices[count+1] + vertices[count-1])/2;
        }
        #endregion

        //Road Mesh
        RoadMesh.SetVertices(vertices);
        RoadMesh.SetUVs(0, GenerateUVs(vertices));
        RoadMesh.triangles = triangles.ToArray();
        RoadMesh.RecalculateNormals();
        //Coliders
        ColiderLeft.SetVertices(addedLeftVertices);
        ColiderLeft.triangles = addedLeftTriangles.ToArray();
        ColiderLeft.RecalculateNormals();
        ColiderRight.SetVertices(addedRightVertices);
        ColiderRight.triangles = addedRightTriangles.ToArray();
        ColiderRight.RecalculateNormals();
	}

}
