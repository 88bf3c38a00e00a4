using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shaders by name, each looked up once
/// </summary>
public static class JALRAVEX_ShaderDictionary {
    static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

    public static Shader GetShader(string Name) {
        if (!shaders.ContainsKey(Name) || shaders[Name] == null) {
            shaders[Name] = Shader.Find(Name);
        }
        return shaders[Name];
    }
}
