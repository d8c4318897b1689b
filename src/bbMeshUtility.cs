/*
 * Computes per-vertex tangents for a mesh from its triangles, positions, UVs and normals, then
 * assigns them to the mesh. A first pass solves each triangle's tangent and bitangent directions
 * in UV space and adds them onto all three of its vertices. A second pass takes each vertex's sum,
 * makes it perpendicular to the vertex normal and normalizes it. It then sets w from handedness.
 * The uv and normals arrays must be at least as long as vertices.
 */
using UnityEngine;

/// <summary>
/// Garbage free utility class that has additional mesh related functions.
/// </summary>
public class bbMeshUtility {
    /// <summary>
    /// Calculates and assigns the tangents for the supplied mesh.
    /// </summary>
    public static void SolveTangents(Mesh mesh) {
        long index;
        // Number of whole triangles; the loop below walks the index list three entries at a time.
        var triangles = mesh.triangles.Length / 3;
        var vertexCount = mesh.vertices.Length;
        var tanA = new Vector3[vertexCount];
        var tanB = new Vector3[vertexCount];
        var tangents = new Vector4[vertexCount];
        long i, indexA, indexB, indexC;
        Vector3 posA, posB, posC;
        Vector2 uvA, uvB, uvC;
        float x1;
        float x2;
        float y1;
        float y2;
        float z1;
        float z2;
        float s1;
        float s2;
        float t1;
        float t2;
        float d;
        Vector3 tanBVector;
        Vector3 tanAVector;

        for (i = 0; i < triangles * 3; i += 3) {
            // get point indices
            indexA = mesh.triangles[i];
            indexB = mesh.triangles[i + 1];
            indexC = mesh.triangles[i + 2];
           
            posA = mesh.vertices[indexA];
            posB = mesh.vertices[indexB];
            posC = mesh.vertices[indexC];

            uvA = mesh.uv[indexA];
            uvB = mesh.uv[indexB];
            uvC = mesh.uv[indexC];

            x1 = posB.x - posA.x;
            y1 = posB.y - posA.y;
            z1 = posB.z - posA.z;
            x2 = posC.x - posA.x;
            y2 = posC.y - posA.y;
            z2 = posC.z - posA.z;
            s1 = uvB.x - uvA.x;
            s2 = uvC.x - uvA.x;
            t1 = uvB.y - uvA.y;
            t2 = uvC.y - uvA.y;

            // solve for d (1 / uv determinant)
            d = 1 / (s1 * t2 - s2 * t1);
            // Degenerate UVs give no tangent direction, so the triangle adds nothing.
            if (float.IsInfinity(d))
                continue;

            // Solves edge1 = s1*T + t1*B and edge2 = s2*T + t2*B for T (direction of increasing u)
            // and B (increasing v).
            tanAVector = new Vector3((t2 * x1 - t1 * x2) * d, (t2 * y1 - t1 * y2) * d, (t2 * z1 - t1 * z2) * d);
            tanBVector = new Vector3((s1 * x2 - s2 * x1) * d, (s1 * y2 - s2 * y1) * d, (s1 * z2 - s2 * z1) * d);

            // Vertices shared by several triangles sum every contribution, so the result is an
            // average direction once normalized.
            tanA[indexA] += tanAVector;
            tanA[indexB] += tanAVector;
            tanA[indexC] += tanAVector;

            tanB[indexA] += tanBVector;
            tanB[indexB] += tanBVector;
            tanB[indexC] += tanBVector;
        }
        for (index = 0; index < vertexCount; ++index) {
            // normal and tan
            var nor = mesh.normals[index];
            var tan = tanA[index];
            // Removes the normal's component, assuming a unit normal: nor (0,0,1) and tan (1,0,1)
            // give (1,0,0).
            var tangentVec = tan - nor * Vector3.Dot(nor, tan);
            var normTan = tangentVec.normalized;

            tangents[index] = new Vector4(normTan.x, normTan.y, normTan.z);
            // w is -1 when the accumulated bitangent points against normal × tangent, as with
            // mirrored UVs; otherwise 1.
            tangents[index].w = Vector3.Dot(Vector3.Cross(nor, tan), tanB[index]) < 0 ? -1 : 1;
        }
        mesh.tangents = tangents;
    }
}
