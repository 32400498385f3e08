/*
 * Events answering the company commands, with refusals for a duplicate identity, a duplicate name
 * or a missing company.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos
{
    public sealed record EmpresaCadastrada(int Identidade, string Nome) : EventMessage;

    public sealed record IdentidadeEmpresaJaExiste(int Identidade) : EventMessage;

    public sealed record NomeEmpresaJaExiste(string Nome) : EventMessage;

    public sealed record EmpresaNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomeEmpresaAlterado(int Identidade, string NovoNome) : EventMessage;

    public sealed record NaoPermitidoDescadastrarEmpresaComSubordinados(int Identidade) : EventMessage;

    /// <summary>
    /// Carries only the identity, not the name.
    /// </summary>
    public sealed record EmpresaDescadastrada(int Identidade) : EventMessage;
}
