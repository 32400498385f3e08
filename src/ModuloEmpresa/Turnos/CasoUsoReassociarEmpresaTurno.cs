/*
 * Moves a shift to another company. It loads the Turno, confirms the target company exists, lets
 * the aggregate apply the change, and saves only when something changed. Each stop along the way
 * returns its own result: shift not found, company not found, no event, or reassociated.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoTurno;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Eventos = Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos.Eventos;
using EventosEmpresa = Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.Turnos
{
    internal sealed class CasoUsoReassociarEmpresaTurno : CommandHandler<ReassociarEmpresaTurno>
    {
        private readonly RepositorioTurno repositorioTurno;
        private readonly RepositorioEmpresa repositorioEmpresa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoReassociarEmpresaTurno(RepositorioTurno repositorioTurno,
                                             RepositorioEmpresa repositorioEmpresa,
                                             UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTurno = repositorioTurno;
            this.repositorioEmpresa = repositorioEmpresa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(ReassociarEmpresaTurno request, CancellationToken cancellationToken)
        {
            Turno turno = await repositorioTurno.Restaurar(new IdentidadeTurno(request.Identidade), cancellationToken).NoSync();
            if (turno == null) return Resultado.Evento(new Eventos.TurnoNaoEncontrado(request.Identidade));

            // The company is checked before the aggregate is touched, so a missing company is
            // reported even when it matches the shift's current company.
            var empresa = new IdentidadeEmpresa(request.NovaEmpresa);
            bool empresaEncontrada = await repositorioEmpresa.Existe(empresa, cancellationToken).NoSync();

            if (!empresaEncontrada) return Resultado.Evento(new EventosEmpresa.EmpresaNaoEncontrada(empresa.Valor));

            // AlterarEmpresa changes the Turno in memory, and the returned events decide whether
            // it is persisted.
            DomainEventCollection eventos = turno.AlterarEmpresa(empresa);

            // Reassigning the shift to its current company yields no event and skips the save.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // Begin, Salvar and Commit run in this order on one unit of work. An exception in
            // Salvar skips Commit, and the using block disposes the unit of work.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioTurno.Salvar(turno, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new Eventos.EmpresaTurnoReassociada(request.Identidade, request.NovaEmpresa));
        }
    }
}
