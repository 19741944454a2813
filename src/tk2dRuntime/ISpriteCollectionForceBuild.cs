/*
 * Offers two members: a test of whether a given sprite collection is used, and a rebuild with no
 * arguments or result.
 */
namespace tk2dRuntime
{
    /// <summary>
    /// Implemented by the tk2dTileMap editor.
    /// Editor scripts inject thier own implementation into the game in
    /// the editor only.
    /// </summary>
    public interface ISpriteCollectionForceBuild
    {
        bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
        void ForceBuild();
    }
}
