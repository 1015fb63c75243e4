/*
 * Shakes TextMesh Pro text: a coroutine rebuilds the mesh every 0.1 seconds, scaling each visible
 * character by a random 0.95 to 1.05 about its own center and turning each line by a random angle
 * within 0.25 degrees about that line's middle. The TEXT_CHANGED event, subscribed while enabled,
 * only sets a flag that makes the coroutine resize its vertex buffers before the next pass.
 * Vertices are read from the text's own mesh data and written into separate copies uploaded to the
 * meshes.
 */
using UnityEngine;
using System.Collections;

namespace TMPro.Examples
{
    public class VertexShakeB : MonoBehaviour
    {
        private TMP_Text m_TextComponent;
        /// <summary>
        /// Set by the text-changed handler, cleared once the buffers match the current meshes.
        /// </summary>
        private bool hasTextChanged;

        public float AngleMultiplier = 1.0f;
        public float SpeedMultiplier = 1.0f;
        public float CurveScale = 1.0f;

        void Awake()
        {
            m_TextComponent = GetComponent<TMP_Text>();
        }


        void OnEnable()
        {
            // Subscribe to event fired when text object has been regenerated.
            TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
        }


        /// <summary>
        /// Unsubscribes so a disabled component receives no more change events.
        /// </summary>
        void OnDisable()
        {
            TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
        }


        void Start()
        {
            StartCoroutine(AnimateVertexPositions());
        }


        /// <summary>
        /// Events from other text objects are ignored.
        /// </summary>
        void ON_TEXT_CHANGED(UnityEngine.Object obj)
        {
            if (obj == m_TextComponent)
                hasTextChanged = true;
        }



        /// <summary>
        /// Method to animate vertex positions of a TMP Text object.
        /// </summary>
        IEnumerator AnimateVertexPositions()
        {
            // Forces the text to be generated now so textInfo is populated before the first pass.
            m_TextComponent.ForceMeshUpdate();

            TMP_TextInfo textInfo = m_TextComponent.textInfo;

            Vector3[][] copyOfVertices = new Vector3[0][];

            // Forces buffer allocation on the first pass.
            hasTextChanged = true;

            while (true)
            {
                // Allocate new vertices
                if (hasTextChanged)
                {
                    // The outer array only grows; each inner buffer is replaced to match its
                    // mesh's current vertex count.
                    if (copyOfVertices.Length < textInfo.meshInfo.Length)
                        copyOfVertices = new Vector3[textInfo.meshInfo.Length][];

                    for (int i = 0; i < textInfo.meshInfo.Length; i++)
                    {
                        int length = textInfo.meshInfo[i].vertices.Length;

                        copyOfVertices[i] = new Vector3[length];
                    }

                    hasTextChanged = false;
                }

                int characterCount = textInfo.characterCount;

                // If No Characters then just yield and wait for some text to be added
                if (characterCount == 0)
                {
                    // Empty text is polled every quarter second until characters appear.
                    yield return new WaitForSeconds(0.25f);
                    continue;
                }

                
                int lineCount = textInfo.lineCount;

                for (int l = 0; l < lineCount; l++)
                {
                    int first = textInfo.lineInfo[l].firstCharacterIndex;
                    int last = textInfo.lineInfo[l].lastCharacterIndex;

                    // Line pivot: midpoint between the first character's bottom-left and the last
                    // character's top-right corner.
                    Vector3 charMid = (textInfo.characterInfo[first].bottomLeft + textInfo.characterInfo[last].topRight) / 2;

                    // One angle per line, so all its characters tilt together.
                    Quaternion rotationAngle = Quaternion.Euler(0, 0, Random.Range(-0.25f, 0.25f));

                    // Iterate through each character of the line
                    for (int i = first; i <= last; i++)
                    {
                        // Invisible characters such as spaces have no quad to move.
                        if (!textInfo.characterInfo[i].isVisible)
                            continue;

                        int materialIndex = textInfo.characterInfo[i].materialReferenceIndex;
                        int vertexIndex = textInfo.characterInfo[i].vertexIndex;

                        // Get a reference to the vertices array.
                        Vector3[] vertices = textInfo.meshInfo[materialIndex].vertices;

                        // Quad center from opposite corners 0 and 2: corners (0,0) and (10,20)
                        // give (5,10).
                        Vector3 charCenter = (vertices[vertexIndex + 0] + vertices[vertexIndex + 2]) / 2;

                        copyOfVertices[materialIndex][vertexIndex + 0] = vertices[vertexIndex + 0] - charCenter;
                        copyOfVertices[materialIndex][vertexIndex + 1] = vertices[vertexIndex + 1] - charCenter;
                        copyOfVertices[materialIndex][vertexIndex + 2] = vertices[vertexIndex + 2] - charCenter;
                        copyOfVertices[materialIndex][vertexIndex + 3] = vertices[vertexIndex + 3] - charCenter;

                        // With 1.05, the corner (10,20) sits at (5,10) from center, becomes
                        // (5.25,10.5) and returns to (10.25,20.5).
                        float flexScale = Random.Range(0.95f, 1.05f);

                        // Uniform scale about the origin, applied after subtracting charCenter so
                        // each character grows about its own center.
                        Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * flexScale);

                        copyOfVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 0]);
                        copyOfVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 1]);
                        copyOfVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 2]);
                        copyOfVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 3]);

                        copyOfVertices[materialIndex][vertexIndex + 0] += charCenter;
                        copyOfVertices[materialIndex][vertexIndex + 1] += charCenter;
                        copyOfVertices[materialIndex][vertexIndex + 2] += charCenter;
                        copyOfVertices[materialIndex][vertexIndex + 3] += charCenter;

                        // Re-center on the line pivot so the rotation below turns the whole line
                        // rather than each character.
                        copyOfVertices[materialIndex][vertexIndex + 0] -= charMid;
                        copyOfVertices[materialIndex][vertexIndex + 1] -= charMid;
                        copyOfVertices[materialIndex][vertexIndex + 2] -= charMid;
                        copyOfVertices[materialIndex][vertexIndex + 3] -= charMid;

                        matrix = Matrix4x4.TRS(Vector3.zero, rotationAngle, Vector3.one);

                        copyOfVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 0]);
                        copyOfVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 1]);
                        copyOfVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 2]);
                        copyOfVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 3]);

                        copyOfVertices[materialIndex][vertexIndex + 0] += charMid;
                        copyOfVertices[materialIndex][vertexIndex + 1] += charMid;
                        copyOfVertices[materialIndex][vertexIndex + 2] += charMid;
                        copyOfVertices[materialIndex][vertexIndex + 3] += charMid;
                    }
                }

                // Upload the mesh with the revised information
                for (int i = 0; i < textInfo.meshInfo.Length; i++)
                {
                    // Only the copies reach the mesh; textInfo's vertex arrays are never written,
                    // so every pass starts from the unshaken layout and the jitter doesn't
                    // accumulate.
                    textInfo.meshInfo[i].mesh.vertices = copyOfVertices[i];
                    m_TextComponent.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
                }

                // Each pass is a fresh random pose, so this wait sets the shake rate of ten
                // changes per second.
                yield return new WaitForSeconds(0.1f);
            }
        }

    }
}
