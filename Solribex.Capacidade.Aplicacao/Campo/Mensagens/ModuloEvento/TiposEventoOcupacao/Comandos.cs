/*
 * Commands for occupancy event types, which unlike the other event types also hold an integer
 * Classificacao: register, with or without a chosen Identidade, rename, reclassify, remove, and
 * query the reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao
{
    public record CadastrarTipoEventoOcupacao(string Nome, int Classificacao) : Command;

    public sealed record CadastrarTipoEventoOcupacaoComIdentidade(int Identidade, string Nome, int Classificacao)
        : CadastrarTipoEventoOcupacao(Nome, Classificacao);

    public sealed record AlterarNomeTipoEventoOcupacao(int Identidade, string NovoNome) : Command;

    /// <summary>
    /// Carries only the new Classificacao, not a name.
    /// </summary>
    public sealed record AlterarClassificacaoTipoEventoOcupacao(int Identidade, int NovaClassificacao) : Command;

    public sealed record DescadastrarTipoEventoOcupacao(int Identidade) : Command;

    public sealed record ObterSomaReferenciasTipoEventoOcupacao(int Identidade) : Query<SomaReferenciasTipoEventoOcupacao>;
}
