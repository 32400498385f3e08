/*
 * Moves a farm to another company. The handler restores the farm, confirms that the target company
 * exists in the company repository, then asks the aggregate to take the new company. When the
 * aggregate reports no change, the command ends with no event. Otherwise the farm is saved inside
 * a unit of work and a reassignment event is returned. Failures come back as not-found events
 * rather than exceptions, in that order: farm first, then company.
 */
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Fazendas.Eventos;
using Solribex.Infrastructure.DependencyInversion.AutoRegistration;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoFazenda;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Model;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Fazendas {
    [ServiceRegistration(typeof(CommandHandler<ReassociarEmpresaFazenda>))]
    internal sealed class CasoUsoReassociarEmpresaFazenda : CommandHandler<ReassociarEmpresaFazenda> {
        private readonly RepositorioEmpresa repositorioEmpresa;
        private readonly RepositorioFazenda repositorioFazenda;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoReassociarEmpresaFazenda(RepositorioEmpresa repositorioEmpresa, RepositorioFazenda repositorioFazenda, UnitOfWorkFactory unitOfWorkFactory) {
            this.repositorioEmpresa = repositorioEmpresa;
            this.repositorioFazenda = repositorioFazenda;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<EventMessage>> Handle(ReassociarEmpresaFazenda request, System.Threading.CancellationToken cancellationToken) {
            Fazenda fazenda = await repositorioFazenda.Restaurar(new IdentidadeFazenda(request.Identidade), cancellationToken).NoSync();
            if (fazenda == null) return Resultado.Evento(new FazendaNaoEncontrada(request.Identidade));

            IdentidadeEmpresa empresa = new IdentidadeEmpresa(request.NovaEmpresa);
            // The company is checked before the aggregate is touched, so a missing company leaves
            // the farm unmodified.
            bool empresaExiste = await repositorioEmpresa.Existe(empresa, cancellationToken).NoSync();
            if (!empresaExiste) return Resultado.Evento(new EmpresaNaoEncontrada(request.NovaEmpresa));
            
            DomainEventCollection eventos = fazenda.ReassociarEmpresa(empresa);
            // Reassigning to the current company yields no event and no save.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;
            
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken)) {
                // Begin is awaited before Salvar reads unitOfWork.Context, and Commit follows the
                // save.
                await unitOfWork.Begin().NoSync();
                await repositorioFazenda.Salvar(fazenda, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // The event echoes the request's farm and company values, not values read back from
            // the aggregate.
            return Resultado.Evento(new EmpresaFazendaReassociada(request.Identidade, request.NovaEmpresa));
        }
    }
}
