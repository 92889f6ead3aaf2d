/*
 * The component sends a request only on the solve where its Run input turns from false to true. It
 * remembers the last reply in a field and outputs it again on later solves. SolveInstance
 * validates the key and prompt, then calls GenerateCode, which posts synchronously and pulls out
 * the first choice's text. CleanMarkdown then strips code fences from that text. When the cleaned
 * reply starts with '[', it goes to InstantiateFromJson, which places components on the active
 * canvas. Errors from any of these steps end up as a runtime error on the component.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Mensa.Grasshopper.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Security.Policy;
using Rhino.Geometry;

namespace Mensa.Grasshopper.Components
{
    /// <summary>
    /// Sends a prompt to the OpenAI chat completions endpoint and outputs the reply. A reply that is
    /// a JSON array is read as component specs, and matching components are placed on the canvas.
    /// </summary>
    public class Ghc_ScriptCreator : GH_Component
    {
        /// <summary>
        /// Holds the Run value from the previous solve that got past the input reads, so that a
        /// true value held over several solves sends only one request.
        /// </summary>
        private bool _lastRun;
        /// <summary>
        /// Holds the last reply and is output on every solve once it is non-empty, including solves
        /// that make no request.
        /// </summary>
        private string _generatedCode = string.Empty;
        /// <summary>
        /// One client is shared by all instances. GenerateCode clears and resets its default
        /// headers before each post, so each request carries the key passed to that call.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();


        /// <summary>
        /// Shape of each element of a JSON-array reply. The name is looked up on the component
        /// server, and InstantiateFromJson uses only the X and Y of Location.
        /// </summary>
        public class ComponentSpec
        {
            public string Name { get; set; }
            public Point3d Location { get; set; }
        }
        public Ghc_ScriptCreator()
          : base("ScriptMe", "CSC",
              "Generates C# scripts using OpenAI API based on text prompts",
              "Mensa", "Study Corner")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("API Key", "K", "OpenAI API Key", GH_ParamAccess.item);
            pManager.AddTextParameter("Prompt", "P", "Prompt for the script", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Run", "R", "Trigger code generation", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Script", "S", "Generated C# script code", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string apiKey = string.Empty;
            string prompt = string.Empty;
            bool run = false;

            // If any input has no data, the solve ends here without setting the output or updating
            // _lastRun.
            if (!DA.GetData(0, ref apiKey) || !DA.GetData(1, ref prompt) || !DA.GetData(2, ref run))
                return;

            if (run && !_lastRun)
            {
                // Returning here skips the _lastRun update, so fixing the empty key or prompt
                // while Run stays true sends the request on the next solve.
                if (!ValidateInputs(apiKey, prompt)) return;

                try
                {
                    Message = "Generating...";
                    _generatedCode = GenerateCode(prompt, apiKey);
                    // A reply that starts as a JSON array is read as ComponentSpecs; any other reply
                    // is a script and is only output. If the array cannot be read, the exception
                    // lands in the catch, but _generatedCode has already been set and is still
                    // output below.
                    if (_generatedCode.StartsWith("[")) InstantiateFromJson(_generatedCode);

                    Message = "Success!";
                }
                catch (Exception ex)
                {
                    // Failures from the HTTP call, from reading the response, or from
                    // deserializing a JSON reply are reported on the component instead of being
                    // thrown to Grasshopper.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Error: {ex.Message}");
                    Message = "Failed";
                }
            }

            // This is also set after a failed request, so that request is retried only after Run
            // goes false and then true again.
            _lastRun = run;
            if (!string.IsNullOrEmpty(_generatedCode)) DA.SetData(0, _generatedCode);
        }


        /// <summary>
        /// Checks the key before the prompt and warns only about the first empty one it finds.
        /// </summary>
        private bool ValidateInputs(string apiKey, string prompt)
        {
            if (string.IsNullOrEmpty(apiKey))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Please provide an API Key");
                return false;
            }
            if (string.IsNullOrEmpty(prompt))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Please provide a prompt");
                return false;
            }
            return true;
        }

        private string GenerateCode(string prompt, string apiKey)
        {
            // The request holds one user message containing the prompt, with no system message and
            // a fixed model name.
            var requestBody = new
            {
                model = "gpt-4o",
                messages = new[]
                {
                    new
                    {
                        role = "user",
                        content = prompt
                    }
                }
            };

            var content = new StringContent(
                JsonConvert.SerializeObject(requestBody),
                System.Text.Encoding.UTF8,
                "application/json");

            // Clearing the headers removes the previous call's Authorization header before the
            // current key is set.
            _httpClient.DefaultRequestHeaders.Clear();
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);

            // Blocks until the response arrives, so the solve waits for the whole API round trip. The
            // setting OPENAI_BASE_URL points it at another server.
            var baseUrl = Environment.GetEnvironmentVariable("OPENAI_BASE_URL") ?? "https://api.openai.com/v1";
            // TrimEnd stops a base URL that ends in '/' from producing '//chat/completions'.
            var response = _httpClient.PostAsync(baseUrl.TrimEnd('/') + "/chat/completions", content).Result;

            // A non-success status becomes an exception, which SolveInstance shows as an error
            // containing the status code.
            if (!response.IsSuccessStatusCode)
                throw new Exception($"API call failed: {response.StatusCode}");

            var jsonResponse = Newtonsoft.Json.Linq.JObject.Parse(response.Content.ReadAsStringAsync().Result);
            // Reads choices[0].message.content. A missing key at any of these steps yields null,
            // which the check below turns into an exception.
            var rawCode = jsonResponse["choices"]?[0]?["message"]?["content"]?.ToString();

            if (string.IsNullOrEmpty(rawCode))
                throw new Exception("No code generated by AI");

            // Trimming and fence removal happen before SolveInstance tests for '[', so a JSON
            // array sent inside a fenced block is still recognized.
            return CleanMarkdown(rawCode.Trim());
        }

        /// <summary>
        /// Keeps only the lines between fence lines that start with three backticks and drops the
        /// fence lines themselves, including any language tag. Lines from all fenced blocks are
        /// joined with the platform newline. For example, "Here:\n```csharp\nx();\n```" gives
        /// "x();". Text with no fences, or with only blank fenced lines, is returned unchanged.
        /// </summary>
        private string CleanMarkdown(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;

            var lines = text.Split(new[] { '\r', '\n' }, StringSplitOptions.None);
            var codeLines = new List<string>();
            bool inCodeBlock = false;

            foreach (var line in lines)
            {
                if (line.Trim().StartsWith("```"))
                {
                    inCodeBlock = !inCodeBlock;
                    continue;
                }
                if (inCodeBlock) codeLines.Add(line);
            }

            var cleaned = string.Join(Environment.NewLine, codeLines);
            return !string.IsNullOrWhiteSpace(cleaned) ? cleaned.Trim() : text;
        }

        /// <summary>
        /// Emits the component with the fixed Guid and sets its code through reflection on
        /// whichever of the two property names exists. It names the component "AI Generated", adds
        /// it to this component's document and schedules a solve. If neither property exists, the
        /// component is still added but without the code.
        /// </summary>
        private void CreateScriptComponent(string code)
        {
            // Every "A =" in the code becomes "a =" before it is stored.
            code = code.Replace("A =", "a =");
            Guid scriptCompID = new Guid("AE17919F-E872-4395-9C03-6F5C04FDE3F6"); // C# scripting Component
            var comp = Instances.ComponentServer.EmitObject(scriptCompID);

            // If EmitObject returns null, nothing is added to the canvas.
            if (comp is null) return;
            // Set code using reflection
            var compType = comp.GetType();
            var codeProperty = compType.GetProperty("ScriptSource") ?? compType.GetProperty("SourceCode");
            if (codeProperty != null) codeProperty.SetValue(comp, code);

            // Additional setup
            compType.GetProperty("NickName")?.SetValue(comp, "AI Generated");

            // Add to the canvas
            comp.CreateAttributes();
            // The ?. means nothing is added when this component belongs to no document.
            this.OnPingDocument()?.AddObject(comp, false, int.MaxValue);
            comp.ExpireSolution(true);
        }

        /// <summary>
        /// Static, so it places components on the active canvas document rather than on this
        /// component's own document. For each spec whose name resolves to an object proxy that
        /// emits a component, it creates an instance, sets its nickname and pivot, and adds it. Any
        /// other spec is skipped without a message.
        /// </summary>
        public static void InstantiateFromJson(string json)
        {
            var specs = JsonConvert.DeserializeObject<List<ComponentSpec>>(json);
            var doc = Instances.ActiveCanvas.Document;

            foreach (var spec in specs)
            {
                if (Instances.ComponentServer.FindObjectByName(spec.Name, true, true) is IGH_ObjectProxy proxy)
                {
                    if (Instances.ComponentServer.EmitObject(proxy.Guid) is IGH_Component component)
                    {
                        component.NickName = spec.Name; // Set original name
                        component.CreateAttributes();
                        // Location's Z is ignored, and X and Y are narrowed to float for the
                        // canvas pivot.
                        component.Attributes.Pivot = new PointF((float)spec.Location.X, (float)spec.Location.Y);
                        doc.AddObject(component, false, int.MaxValue);
                    }
                }
            }
        }


        protected override System.Drawing.Bitmap Icon => Resources.brain_duotone;


        public override Guid ComponentGuid => new Guid("F619A08B-E046-4DEA-AFBC-766A0335EAE0");
    }
}
