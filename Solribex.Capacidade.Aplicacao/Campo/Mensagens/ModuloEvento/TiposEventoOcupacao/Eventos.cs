/*
 * Event records for occupancy event types: registration with name and Classificacao, rename,
 * reclassification, removal, and outcomes for an existing identity or name, a missing entry, or a
 * removal refused while subordinates exist.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao.Eventos
{
    /// <summary>
    /// Includes Classificacao, which the other type registration events lack.
    /// </summary>
    public sealed record TipoEventoOcupacaoCadastrado(int Identidade, string Nome, int Classificacao) : EventMessage;

    public sealed record IdentidadeTipoEventoOcupacaoJaExiste(int Identidade) : EventMessage;

    public sealed record NomeTipoEventoOcupacaoJaExiste(string Nome) : EventMessage;

    public sealed record TipoEventoOcupacaoNaoEncontrado(int Identidade) : EventMessage;

    public sealed record NomeTipoEventoOcupacaoAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record ClassificacaoTipoEventoOcupacaoAlterada(int Identidade, int NovaClassificacao) : EventMessage;

    public sealed record NaoPermitidoDescadastrarTipoEventoOcupacaoComSubordinados(int Identidade) : EventMessage;

    public sealed record TipoEventoOcupacaoDescadastrado(int Identidade) : EventMessage;
}
