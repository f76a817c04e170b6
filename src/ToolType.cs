/*
 * Defines the editor's tool modes as integer constants, with None as the zero default and the
 * other tools numbered 1 through 12.
 */
namespace ParticleGenerator
{
    public enum ToolType
    {
        None = 0,
        RotateCamera = 1,
        MoveCamera = 2,
        ZoomCamera = 3,
        SelectVertex = 4,
        SelectPolygon = 5,
        CreateVertex = 6,
        CreatePolygon = 7,
        MoveVertex = 8,
        DeleteVertex = 9,
        DeletePolygon = 10,
        MovePivot = 11,
        RotateSelectedVertexes = 12
    }
}
