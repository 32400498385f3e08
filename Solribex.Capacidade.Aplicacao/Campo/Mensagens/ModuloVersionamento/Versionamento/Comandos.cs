/*
 * InicializarDados takes one flag; ObterVersao carries no values and is answered with a Versao.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento
{
    public sealed record InicializarDados(bool PreencherComDados) : Command;

    public sealed record ObterVersao : Query<Dados.Versao>;
}
