// Stands in for the EZ GUI plug-in: UIAutoSpriteAnim, a UI sprite whose states are played as animations.
public class UIAutoSpriteAnim : AutoSpriteBase
{
}
