// Stand-in for the HcInfo/HcAds server: the info POST answers data/info.json, /hcAds/ serves data/hcAds/.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;

var app = WebApplication.CreateBuilder(args).Build();
var data = Path.Combine(AppContext.BaseDirectory, "data");
app.MapPost("/hcInfoForUnity/get.php", () => Results.File(Path.Combine(data, "info.json"), "application/json"));
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(data, "hcAds")), RequestPath = "/hcAds", ServeUnknownFileTypes = true });
app.Run(app.Configuration["urls"] ?? "http://127.0.0.1:5080");
