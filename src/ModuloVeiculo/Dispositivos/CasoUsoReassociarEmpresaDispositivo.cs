/*
 * Moves a device to another company. It loads the device, confirms the target company exists, then
 * asks the aggregate to change its company. An unchanged company yields no event and no write. A
 * real change is saved inside a unit of work and reported as a reassociation event.
 */
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using Solribex.Dominio.Modelo;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoDispositivo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Dispositivos
{
    sealed class CasoUsoReassociarEmpresaDispositivo : CommandHandler<ReassociarEmpresaDispositivo>
    {
        private readonly RepositorioEmpresa repositorioEmpresa;
        private readonly RepositorioDispositivo repositorioDispositivo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoReassociarEmpresaDispositivo(RepositorioEmpresa repositorioEmpresa, RepositorioDispositivo repositorioDispositivo, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioEmpresa = repositorioEmpresa;
            this.repositorioDispositivo = repositorioDispositivo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(ReassociarEmpresaDispositivo request, CancellationToken cancellationToken)
        {
            var dispositivo = await repositorioDispositivo.Restaurar(new IdentidadeDispositivo(request.Identidade), cancellationToken).NoSync();
            // A missing device is reported before the company is looked up.
            if (dispositivo == null) return Resultado.Evento(new DispositivoNaoEncontrado(request.Identidade));

            var empresa = new IdentidadeEmpresa(request.NovaEmpresa);
            var empresaExiste = await repositorioEmpresa.Existe(empresa, cancellationToken).NoSync();
            // The company's existence is checked before the aggregate is touched, so an unknown
            // company never reaches `ReassociarEmpresa`.
            if (!empresaExiste) return Resultado.Evento(new EmpresaNaoEncontrada(request.NovaEmpresa));
            var eventos = dispositivo.ReassociarEmpresa(empresa);
            // Reassigning the device to the company it already has produces the no-change marker;
            // the handler returns no events and skips persistence.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            // The updated aggregate is saved inside a unit of work that is begun and then
            // committed.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioDispositivo.Salvar(dispositivo, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // The event echoes the request's identity and new company.
            return Resultado.Evento(new EmpresaDispositivoReassociada(request.Identidade, request.NovaEmpresa));
        }
    }
}
