/*
 * Frame with a plain settable Exists flag; setting the flag raises no change notification.
 */
namespace SolmeTix;

public class IndicatorFrame : Frame
{
    public bool Exists { get; set; }
}
