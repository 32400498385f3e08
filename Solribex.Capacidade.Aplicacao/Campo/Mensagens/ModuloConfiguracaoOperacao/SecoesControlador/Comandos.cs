/*
 * Commands for a section of a Controlador that has an X and Y DeslocamentoX/DeslocamentoY offset
 * and a Largura, all float; its name and its geometry change separately.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesControlador
{
    public sealed record CadastrarSecaoControlador(int IdentidadeControlador, string Nome, float DeslocamentoX, float DeslocamentoY, float Largura) : Command;

    public sealed record AlterarNomeSecaoControlador(int Identidade, string NovoNome) : Command;

    /// <summary>
    /// This command takes Largura first and then X and Y, unlike creation. All three are float, so
    /// a swap still compiles.
    /// </summary>
    public sealed record AlterarConfiguracaoSecaoControlador(int Identidade, float NovaLargura, float NovoDeslocamentoX, float NovoDeslocamentoY) : Command;

    public sealed record DescadastrarSecaoControlador(int Identidade) : Command;
}
