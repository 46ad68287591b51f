/*
 * Names the kinds of destruction; ParticleEffect is the only value defined.
 */
namespace DestroyIt
{
    public enum DestructionType
    {
        ParticleEffect
    }
}
