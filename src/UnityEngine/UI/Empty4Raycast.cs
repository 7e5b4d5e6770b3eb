namespace UnityEngine.UI
{
    /// <summary>
    /// Used as a graphic for raycasting that is not visible. Meant to be used on a child object of a Selectable control to expand the hit area.
    /// </summary>
    public class Empty4Raycast : MaskableGraphic
    {
        /// <summary>
        /// No legacy mesh path; OnPopulateMesh supplies the empty mesh.
        /// </summary>
        protected Empty4Raycast()
        {
            useLegacyMeshGeneration = false;
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // Draws nothing yet stays a raycast target.
            toFill.Clear();
        }
    }
}
