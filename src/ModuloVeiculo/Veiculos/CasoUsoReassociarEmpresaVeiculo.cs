/*
 * Moves a vehicle to another company. It restores the vehicle, confirms the target company exists
 * in the company repository, and lets the vehicle aggregate apply the change. The vehicle is saved
 * only when the aggregate reports an actual change. Outcomes come back as events: vehicle not
 * found, company not found, an empty result for no change, or the reassociation.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Veiculos
{
    internal sealed class CasoUsoReassociarEmpresaVeiculo : CommandHandler<ReassociarEmpresaVeiculo>
    {
        private readonly RepositorioEmpresa repositorioEmpresa;
        private readonly RepositorioVeiculo repositorioVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoReassociarEmpresaVeiculo(
            RepositorioEmpresa repositorioEmpresa,
            RepositorioVeiculo repositorioVeiculo,
            UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioEmpresa = repositorioEmpresa;
            this.repositorioVeiculo = repositorioVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(ReassociarEmpresaVeiculo request, CancellationToken cancellationToken)
        {
            var veiculo = await repositorioVeiculo.Restaurar(new IdentidadeVeiculo(request.Identidade), cancellationToken).NoSync();

            // The vehicle is checked first, so a request where both are missing reports only
            // VeiculoNaoEncontrado.
            if (veiculo == null)
                return Resultado.Evento(new VeiculoNaoEncontrado(request.Identidade));

            var empresa = new IdentidadeEmpresa(request.NovaEmpresa);

            // Only the company's existence is checked; its aggregate is not loaded, and just the
            // identity is handed to the vehicle.
            var empresaExiste = await repositorioEmpresa.Existe(empresa, cancellationToken).NoSync();

            if (!empresaExiste)
                return Resultado.Evento(new EmpresaNaoEncontrada(request.NovaEmpresa));

            var eventos = veiculo.ReassociarEmpresa(empresa);

            // When the aggregate's events include NenhumaAlteracaoFoiRealizada, the save is
            // skipped and an empty result is returned. The aggregate's other events are only
            // inspected here and never passed on.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioVeiculo.Salvar(veiculo, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The reported event is built from the request values, not from the events the
            // aggregate returned.
            return Resultado.Evento(new EmpresaVeiculoReassociada(request.Identidade, request.NovaEmpresa));
        }
    }
}
