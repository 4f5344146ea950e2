// Stands in for the EZ GUI plug-in: TextureAnim, a named animation (or state) of a sprite: its frames and speed.
public class TextureAnim
{
	public string name = "";
	public float framerate = 15f;		// frames a second
	public int loopCycles;			// 0 plays once, -1 loops for ever
	public CSpriteFrame[] spriteFrames = new CSpriteFrame[0];
}
