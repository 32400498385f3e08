/*
 * Models a named shift for a company, with start and end times of day. AlterarHorario passes both
 * times as one tuple to Alteracao.Aplicar, so the pair is handled as a single change.
 * AlterarEmpresa moves the shift to another company.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.TimeDate;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoTurno
{
    public sealed class Turno(IdentidadeTurno identidade, NomeEntidade nome, IdentidadeEmpresa empresa, TimeOfDay inicio, TimeOfDay fim)
        : AgregadoNomeado<IdentidadeTurno>(identidade, nome)
    {
        public IdentidadeEmpresa Empresa { get; private set; } = empresa;

        public TimeOfDay Inicio { get; private set; } = inicio;

        public TimeOfDay Fim { get; private set; } = fim;

        /// <summary>
        /// Deconstructing the tuple in the setter assigns Inicio and Fim together.
        /// </summary>
        public DomainEventCollection AlterarHorario(TimeOfDay novoInicio, TimeOfDay novoFim) =>
            Alteracao.Aplicar((Inicio, Fim), (novoInicio, novoFim), valor => (Inicio, Fim) = valor);

        public DomainEventCollection AlterarEmpresa(IdentidadeEmpresa novaEmpresa) => Alteracao.Aplicar(Empresa, novaEmpresa, valor => Empresa = valor);
    }

    public interface RepositorioTurno : RepositorioNomeado<Turno, IdentidadeTurno>;
}
