// Stand-in for TextFx's NGUI label (TextFx.TextFxNGUI, Fonts Forge): an NGUI label whose text TextFx animates in.
// No animation is played here; SetText sets the label's text.
namespace TextFx
{
    public class TextFxNGUI : UILabel
    {
        public void SetText(string text)
        {
            this.text = text;
        }
    }
}
