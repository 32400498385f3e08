/*
 * Commands for an Atividade, which is created under a TipoAtividade and points at an Aplicativo by
 * int. AlterarAtividade changes the name and the Aplicativo together, while the two narrower
 * commands change one each. A query returns the Atividade's reference total.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.Atividades
{
    public record CadastrarAtividade(int IdentidadeTipoAtividade, string Nome, int Aplicativo) : Command;

    /// <summary>
    /// This is a subtype of CadastrarAtividade, so type tests on the base also match it.
    /// </summary>
    public sealed record CadastrarAtividadeComIdentidade(int Identidade, int IdentidadeTipoAtividade, string Nome, int Aplicativo)
        : CadastrarAtividade(IdentidadeTipoAtividade, Nome, Aplicativo);

    public sealed record AlterarAtividade(int Identidade, string NovoNome, int NovoAplicativo) : Command;

    public sealed record AlterarNomeAtividade(int Identidade, string NovoNome) : Command;

    public sealed record AlterarAplicativoAtividade(int Identidade, int NovoAplicativo) : Command;

    public sealed record DescadastrarAtividade(int Identidade) : Command;

    public sealed record ObterSomaReferenciasAtividade(int Identidade) : Query<SomaReferenciasAtividade>;
}
