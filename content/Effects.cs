using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Writes the placeholder effects: MonoGame OpenGL effects (MGFX version 10, profile 0, GLSL text)
/// that declare the techniques and parameters the game sets and draw nothing.
/// </summary>
internal static class Effects
{
    #region Table

    // Both terrain effects declare the same.
    const string Terrain = "MultiTextured|t xTexture0,t xTexture1,t xTexture2,t xTexture3,b xEnableLighting,f xAmbient,v3 xLightDirection,m xWorld,v3 xCamPos,m xFrustum,f FogDistance";

    // Asset name -> "techniques|parameters", each parameter a type code and a name.
    static readonly Dictionary<string, string> table = new Dictionary<string, string>
    {
        { "Billboard/bbEffect", "CylBillboard|m xWorld,v3 xAllowedRotDir,t xBillboardTexture,m xFrustrum,v3 xCamPos" },
        { "Terrain/Series4Effects", Terrain },
        { "Terrain/Island4Effects", Terrain },
        { "Ocean/Lava4Effects", "Water|t xWaterBumpMap,f xWaveLength,f xWaveHeight,f xWindForce,v3 xWindDirection,v3 xLightDirection,f FogDistance,m xWorld,t xReflectionMap,m xFrustrum,m xReflectionFrustrum,v3 xCamPos,f xTime" },
        { "SkyBox/skybox", "Skybox|c surfaceTexture,b fog,v4 fogColor,f fogNear,f fogFar,f fogAltitudeScale,f fogThinning,m World,m View,m Projection,v3 EyePosition" },
        { "ParticleEffects/particle", "Particles|m View,m Projection,v2 ViewportScale,f CurrentTime,f Duration,f DurationRandomness,f EndVelocity,v3 Gravity,v4 MinColor,v4 MaxColor,v2 RotateSpeed,v2 StartSize,v2 EndSize,t Texture" },
    };

    // Type code -> parameter class, parameter type, rows, columns (MonoGame's enum values).
    static readonly Dictionary<string, byte[]> kinds = new Dictionary<string, byte[]>
    {
        { "b", new byte[] { 0, 1, 1, 1 } },
        { "f", new byte[] { 0, 3, 1, 1 } },
        { "v2", new byte[] { 1, 3, 1, 2 } },
        { "v3", new byte[] { 1, 3, 1, 3 } },
        { "v4", new byte[] { 1, 3, 1, 4 } },
        { "m", new byte[] { 2, 3, 4, 4 } },
        { "t", new byte[] { 3, 7, 0, 0 } },
        { "c", new byte[] { 3, 9, 0, 0 } },
    };

    // The vertex lands beyond the far plane, so nothing is drawn.
    const string VertexCode = "void main()\n{\n    gl_Position = vec4(0.0, 0.0, 2.0, 1.0);\n}\n";
    const string PixelCode = "void main()\n{\n    gl_FragColor = vec4(0.0);\n}\n";

    #endregion

    #region Writer

    /// <summary>
    /// Writes contentDir/assetName.xnb for one effect of the table.
    /// </summary>
    public static void Write(string contentDir, string assetName)
    {
        // spec[0] holds the techniques and spec[1] the parameters. An asset name missing from the
        // table throws KeyNotFoundException.
        string[] spec = table[assetName].Split('|');
        MemoryStream fx = new MemoryStream();
        BinaryWriter w = new BinaryWriter(fx);
        // This is a hash of the asset name: start at 17, then key * 31 + char for each character.
        // For "a" (97) that is 17 * 31 + 97 = 624. Longer names overflow the int.
        int key = 17;
        foreach (char ch in assetName)
            key = key * 31 + ch;
        w.Write(Encoding.ASCII.GetBytes("MGFX"));
        w.Write((byte)10);
        w.Write((byte)0);
        w.Write(key);
        w.Write(0);
        // This is the shader count. It must match the two shaders the loop below writes.
        w.Write(2);
        foreach (string code in new[] { VertexCode, PixelCode })
        {
            // This flag is true only for the vertex shader.
            w.Write(code == VertexCode);
            // The character count equals the byte count only because both shader texts are plain
            // ASCII.
            w.Write(code.Length);
            w.Write(Encoding.ASCII.GetBytes(code));
            w.Write((byte)0);
            w.Write((byte)0);
            w.Write((byte)0);
        }
        string[] parameters = spec[1].Split(',');
        w.Write(parameters.Length);
        foreach (string parameter in parameters)
        {
            // p[0] is the type code and p[1] the name. An unknown code throws
            // KeyNotFoundException.
            string[] p = parameter.Split(' ');
            byte[] k = kinds[p[0]];
            w.Write(k[0]);
            w.Write(k[1]);
            // BinaryWriter writes a string as a length prefix followed by UTF-8 bytes.
            w.Write(p[1]);
            w.Write("");
            w.Write(0);
            w.Write(k[2]);
            w.Write(k[3]);
            w.Write(0);
            w.Write(0);
            // Default data is rows × columns floats: 16 for "m", 3 for "v3", 1 for "b" and "f",
            // and none for textures.
            for (int i = 0; i < k[2] * k[3]; i++)
                w.Write(0f);
        }
        string[] techniques = spec[0].Split(',');
        w.Write(techniques.Length);
        foreach (string technique in techniques)
        {
            w.Write(technique);
            w.Write(0);
            w.Write(1);
            // Each technique gets a single pass, named "P0".
            w.Write("P0");
            w.Write(0);
            w.Write(0);
            w.Write(1);
            w.Write(false);
            w.Write(false);
            w.Write(false);
        }
        w.Write(Encoding.ASCII.GetBytes("MGFX"));

        string path = Path.Combine(contentDir, assetName + ".xnb");
        // Asset names such as "Terrain/Series4Effects" need their subfolder. The call does nothing
        // if the folder exists.
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        MemoryStream xnb = new MemoryStream();
        BinaryWriter x = new BinaryWriter(xnb);
        x.Write(Encoding.ASCII.GetBytes("XNBd"));
        // These are the format version 5 and flag byte 0. The size slot after them is patched at
        // the end.
        x.Write((byte)5);
        x.Write((byte)0);
        x.Write(0);
        // One type reader follows, at version 0, with zero shared resources.
        x.Write((byte)1);
        x.Write("Microsoft.Xna.Framework.Content.EffectReader, MonoGame.Framework");
        x.Write(0);
        x.Write((byte)0);
        // This selects reader 1, the first one listed, for the effect. Zero here would mean a null
        // asset.
        x.Write((byte)1);
        x.Write((int)fx.Length);
        x.Write(fx.ToArray());
        // Offset 6 is the size slot: 4 bytes of "XNBd", then the version and flag bytes. It must
        // hold the whole file's length.
        x.Seek(6, SeekOrigin.Begin);
        x.Write((int)xnb.Length);
        File.WriteAllBytes(path, xnb.ToArray());
    }

    #endregion
}
