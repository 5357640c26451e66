/*
 * Gives indexed access to a set of textures: their count and the texture at each index.
 */
using UnityEngine;

public interface ITextureIterator {
    int TexturesCount();
    Texture2D GetTexture(int index);
}
