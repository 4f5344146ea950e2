// Stands in for the EZ GUI plug-in: UIAutoSprite, an animated sprite used as a part of the UI (gauges, cursors).
public class UIAutoSprite : AutoSpriteBase
{
}
