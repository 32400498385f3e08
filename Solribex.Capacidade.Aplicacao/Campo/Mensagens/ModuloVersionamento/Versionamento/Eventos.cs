/*
 * EventMessage records that each report a version only as a string.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVersionamento.Versionamento.Eventos
{
    public sealed record DadosInicializados(string Versao) : EventMessage;

    public sealed record DadosAtualizados(string Versao) : EventMessage;
}
