// The program: builds the container, initialises the database, and serves POST /mensagens/{nome}.
using System.Text.Json;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento;
using Solribex.Capacidade.Infraestrutura;
using Solribex.Domain.Application.Messaging;

var builder = WebApplication.CreateBuilder(args);
using var servicos = InfraestruturaContainerBuilder.Compor(builder.Configuration.GetConnectionString("Campo"));
var bus = servicos.GetRequiredService<Bus>();
await bus.Send(new InicializarDados(PreencherComDados: true), CancellationToken.None);

var mensagens = typeof(InicializarDados).Assembly.GetTypes()
    .Where(tipo => !tipo.IsAbstract && (tipo.IsAssignableTo(typeof(Command))
        || tipo.BaseType is { IsGenericType: true } consulta && consulta.GetGenericTypeDefinition() == typeof(Query<>)))
    .ToDictionary(tipo => tipo.Name);
var json = new JsonSerializerOptions(JsonSerializerDefaults.Web);

var app = builder.Build();
app.MapPost("/mensagens/{nome}", async (string nome, HttpRequest request, CancellationToken cancellationToken) =>
{
    if (!mensagens.TryGetValue(nome, out var tipo)) return Results.NotFound();
    var mensagem = await JsonSerializer.DeserializeAsync(request.Body, tipo, json, cancellationToken);
    var resposta = await bus.Send(mensagem, cancellationToken);
    return Results.Json(resposta is IEnumerable<EventMessage> eventos
        ? eventos.Select(evento => new { evento = evento.GetType().Name, dados = (object)evento })
        : resposta, json);
});
app.Run();
