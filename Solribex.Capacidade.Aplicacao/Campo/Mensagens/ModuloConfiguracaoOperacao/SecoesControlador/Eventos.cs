/*
 * Events for a section of a Controlador: creation, renaming, a geometry change, an unknown
 * identity, a duplicate name, and removal with the removed values.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesControlador.Eventos
{
    /// <summary>
    /// Largura is double here, while the alteration event keeps it as float. A float widens
    /// implicitly, so 2.5f arrives as 2.5.
    /// </summary>
    public sealed record SecaoControladorCadastrada(int Identidade, int Controlador, string Nome, float DeslocamentoX, float DeslocamentoY, double Largura) : EventMessage;

    public sealed record NomeSecaoControladorJaExiste(string Nome) : EventMessage;

    public sealed record SecaoControladorNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomeSecaoControladorAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record ConfiguracaoSecaoControladorAlterada(int Identidade, float NovaLargura, float NovoDeslocamentoX, float NovoDeslocamentoY) : EventMessage;

    public sealed record SecaoControladorDescadastrada(int Identidade, int Controlador, string Nome, float DeslocamentoX, float DeslocamentoY, double Largura) : EventMessage;
}
