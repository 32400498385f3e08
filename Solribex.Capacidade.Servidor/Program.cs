// The program: builds the container, initialises the database, and serves POST /mensagens/{nome} to callers that
// send the key of the setting Servidor:Chave as "Authorization: Bearer <chave>".
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento;
using Solribex.Capacidade.Infraestrutura;
using Solribex.Domain.Application.Messaging;

var builder = WebApplication.CreateBuilder(args);
// The expected header is held as bytes, so each request is compared against the whole "Bearer
// <key>" text. A setting that is missing or empty stops startup.
var chave = Encoding.UTF8.GetBytes("Bearer " + (builder.Configuration["Servidor:Chave"] is { Length: > 0 } valor
    ? valor : throw new InvalidOperationException("The setting Servidor:Chave, the key that callers send, is not set.")));
using var servicos = InfraestruturaContainerBuilder.Compor(builder.Configuration.GetConnectionString("Campo"));
var bus = servicos.GetRequiredService<Bus>();
// Awaited before the app is built, so the structure and data exist before any request is served.
await bus.Send(new InicializarDados(PreencherComDados: true), CancellationToken.None);

// Message names are the simple type names of commands and of concrete types whose direct base is a
// Query<T>. ToDictionary throws at startup if two such types share a name.
var mensagens = typeof(InicializarDados).Assembly.GetTypes()
    .Where(tipo => !tipo.IsAbstract && (tipo.IsAssignableTo(typeof(Command))
        || tipo.BaseType is { IsGenericType: true } consulta && consulta.GetGenericTypeDefinition() == typeof(Query<>)))
    .ToDictionary(tipo => tipo.Name);
var json = new JsonSerializerOptions(JsonSerializerDefaults.Web);

var app = builder.Build();
app.MapPost("/mensagens/{nome}", async (string nome, HttpRequest request, CancellationToken cancellationToken) =>
{
    // FixedTimeEquals does not stop at the first differing byte; arrays of different lengths are
    // simply unequal.
    if (!CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(request.Headers.Authorization.ToString()), chave)) return Results.Unauthorized();
    if (!mensagens.TryGetValue(nome, out var tipo)) return Results.NotFound();
    var mensagem = await JsonSerializer.DeserializeAsync(request.Body, tipo, json, cancellationToken);
    var resposta = await bus.Send(mensagem, cancellationToken);
    // Each event of a command's answer is paired with its type name. The event is cast to object
    // so that System.Text.Json writes the runtime record's fields rather than those of
    // EventMessage.
    return Results.Json(resposta is IEnumerable<EventMessage> eventos
        ? eventos.Select(evento => new { evento = evento.GetType().Name, dados = (object)evento })
        : resposta, json);
});
app.Run();
