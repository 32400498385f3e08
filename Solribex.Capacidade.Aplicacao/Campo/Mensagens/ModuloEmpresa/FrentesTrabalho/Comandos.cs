/*
 * Commands for work fronts. Each work front has a name and two permission strings, one for
 * planning and one for planning visibility. Registration may let the system choose the identity or
 * may supply one through the derived record. Each permission can be changed on its own, and a
 * query reports how many references exist.
 */
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Dados;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho
{
    /// <summary>
    /// Unsealed so that CadastrarFrenteTrabalhoComIdentidade can extend it; a type test for this
    /// record also matches that subtype.
    /// </summary>
    public record CadastrarFrenteTrabalho(string Nome, string PermissaoPlanejamento, string PermissaoVisualizacaoPlanejamento) : Command;

    /// <summary>
    /// Adds an explicit identity to the base record's name and permission fields.
    /// </summary>
    public sealed record CadastrarFrenteTrabalhoComIdentidade(int Identidade, string Nome, string PermissaoPlanejamento, string PermissaoVisualizacaoPlanejamento)
        : CadastrarFrenteTrabalho(Nome, PermissaoPlanejamento, PermissaoVisualizacaoPlanejamento);

    public sealed record AlterarNomeFrenteTrabalho(int Identidade, string NovoNome) : Command;

    public sealed record AlterarPermissaoPlanejamentoFrenteTrabalho(int Identidade, string NovaPermissaoPlanejamento) : Command;

    public sealed record AlterarPermissaoVisualizacaoPlanejamentoFrenteTrabalho(int Identidade, string NovaPermissaoVisualizacaoPlanejamento) : Command;

    public sealed record DescadastrarFrenteTrabalho(int Identidade) : Command;

    public sealed record ObterSomaReferenciasFrenteTrabalho(int Identidade) : Query<SomaReferenciasFrenteTrabalho>;
}
