namespace SolmeTix;

public class CommandFrame : Frame
{
    /// <summary>
    /// Invoked by the view when the command is pressed.
    /// </summary>
    public Action Execute { get; set; }
}
