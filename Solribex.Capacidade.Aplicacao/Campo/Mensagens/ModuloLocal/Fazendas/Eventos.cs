/*
 * Event records for farms: registration, changes of name, area and contour, reassignment to
 * another Empresa, removal, and outcomes for an existing identity or name, a missing entry, or a
 * removal refused while subordinates exist.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Eventos
{
    public sealed record FazendaCadastrada(int Identidade, string Nome, int Empresa, double? Area, double[][] Contorno) : EventMessage;

    public sealed record IdentidadeFazendaJaExiste(int Identidade) : EventMessage;

    public sealed record NomeFazendaJaExiste(string Nome) : EventMessage;

    public sealed record FazendaNaoEncontrada(int Identidade) : EventMessage;

    public sealed record NomeFazendaAlterado(int Identidade, string NovoNome) : EventMessage;

    /// <summary>
    /// Positional parameters here and in ContornoFazendaAlterado are lowercase, so the generated
    /// properties are named identidade, novaArea and novoContorno.
    /// </summary>
    public sealed record AreaFazendaAlterada(int identidade, double? novaArea) : EventMessage;

    public sealed record ContornoFazendaAlterado(int identidade, double[][] novoContorno) : EventMessage;

    public sealed record EmpresaFazendaReassociada(int Identidade, int NovaEmpresa) : EventMessage;

    public sealed record NaoPermitidoDescadastrarFazendaComSubordinados(int Identidade) : EventMessage;

    public sealed record FazendaDescadastrada(int Identidade) : EventMessage;
}
