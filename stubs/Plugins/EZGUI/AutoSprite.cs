// Stands in for the EZ GUI plug-in: AutoSprite, an animated sprite.
public class AutoSprite : AutoSpriteBase
{
}
