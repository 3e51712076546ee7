// Stand-in for one of the game server's plugins: a world generator with settings, a config file
// and a terrain view.
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Threading.Tasks;
using Eco.Core.Plugins.Interfaces;
using Eco.WorldGenerator.UI;
using Newtonsoft.Json;

namespace Eco.WorldGenerator
{
    public class WorldGeneratorSettings
    {
        public int Seed { get; set; } = 1;

        /// <summary>Width and height of the height map.</summary>
        [Range(16, 512)]
        public int Size { get; set; } = 64;
    }

    /// <summary>Makes a height map from its settings, which the Config tab edits.</summary>
    public class WorldGeneratorPlugin : IServerPlugin, IGUIPlugin, IEditablePlugin, IConfigurablePlugin, ICustomUIPlugin
    {
        private readonly TerrainEditorContainer terrainView;

        public WorldGeneratorPlugin()
        {
            this.Generate();
            this.terrainView = new TerrainEditorContainer(this);
        }

        public Action<object, string> ParamChanged { get; set; } = (o, param) => { };

        /// <summary>Grey levels, Size by Size, made from Seed.</summary>
        public byte[,] HeightMap { get; private set; }

        public WorldGeneratorSettings Settings { get; } = new();

        public override string ToString() => "World Generator";

        public string GetCategory() => "World";

        public object GetEditObject() => this.Settings;

        public void OnEditObjectChanged(object o, string param) => this.Generate();

        public void SaveConfig()
        {
            Directory.CreateDirectory("Configs");
            this.Write(Path.Combine("Configs", "WorldGenerator.eco"));
        }

        public Task SaveConfigAsAsync(string path) => Task.Run(() => this.Write(path));

        /// <summary>Reads the settings into the edited object, so the grid and the terrain view show them.</summary>
        public async Task LoadConfigAsync(string path)
        {
            string json = await Task.Run(() => File.ReadAllText(path));
            JsonConvert.PopulateObject(json, this.Settings);
            this.Generate();
            this.ParamChanged.Invoke(this, null);
        }

        public string GetCustomUIName() => "Terrain";

        public object GetCustomUIControl() => this.terrainView;

        private void Write(string path) => File.WriteAllText(path, JsonConvert.SerializeObject(this.Settings));

        private void Generate()
        {
            var random = new Random(this.Settings.Seed);
            var map = new byte[this.Settings.Size, this.Settings.Size];
            for (int x = 0; x < this.Settings.Size; x++)
                for (int y = 0; y < this.Settings.Size; y++)
                    map[x, y] = (byte)random.Next(256);
            this.HeightMap = map;
        }
    }
}
