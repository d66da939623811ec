/*
 * Frame holding plain text; setting Text raises no change notification.
 */
namespace SolmeTix;

public class TextFrame : Frame
{
    public string Text { get; set; }
}
