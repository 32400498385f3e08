/*
 * Commands for shifts, each tied to a company identity and given start and end hours as float.
 * Registration can carry an explicit identity through the derived record. Updates can change
 * everything at once or just the name, the hours or the company.
 */
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos
{
    /// <summary>
    /// Unsealed so CadastrarTurnoComIdentidade can extend it; matching on this type also catches
    /// the subtype.
    /// </summary>
    public record CadastrarTurno(string Nome, int Empresa, float HoraInicio, float HoraFim) : Command;

    public sealed record CadastrarTurnoComIdentidade(int Identidade, string Nome, int Empresa, float HoraInicio, float HoraFim)
        : CadastrarTurno(Nome, Empresa, HoraInicio, HoraFim);

    /// <summary>
    /// NovaEmpresa comes last here, while in registration the company precedes the hours.
    /// </summary>
    public sealed record AlterarTurno(int Identidade, string NovoNome, float HoraInicio, float HoraFim, int NovaEmpresa) : Command;

    public sealed record AlterarNomeTurno(int Identidade, string NovoNome) : Command;

    public sealed record AlterarHorarioTurno(int Identidade, float HoraInicio, float HoraFim) : Command;

    public sealed record ReassociarEmpresaTurno(int Identidade, int NovaEmpresa) : Command;

    public sealed record DescadastrarTurno(int Identidade) : Command;
}
