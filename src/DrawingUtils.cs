/*
 * Builds a closed rectangle outline as five coloured vertices for drawing as a line strip, with
 * the fifth vertex repeating the first to close the loop.
 */
using SFML.Graphics;
using SFML.System;

internal static class DrawingUtils
{
    /// <summary>
    /// One static buffer is overwritten by every call, so each result must be drawn before the next
    /// call.
    /// </summary>
    public static Vertex[] boxVertex = new Vertex[5];

    public static Vertex[] GetRectOutline(Vector2f center, float width, float height, Color color) {
        boxVertex[0] = new Vertex(new Vector2f(center.X - width / 2, center.Y + height / 2));
        boxVertex[1] = new Vertex(new Vector2f(center.X + width / 2, center.Y + height / 2));
        boxVertex[2] = new Vertex(new Vector2f(center.X + width / 2, center.Y - height / 2));
        boxVertex[3] = new Vertex(new Vector2f(center.X - width / 2, center.Y - height / 2));
        boxVertex[4] = new Vertex(new Vector2f(center.X - width / 2, center.Y + height / 2));
        
        for (int i = 0; i < boxVertex.Length; i++) {
            boxVertex[i].Color = color;
        }

        return boxVertex;
    }
}
