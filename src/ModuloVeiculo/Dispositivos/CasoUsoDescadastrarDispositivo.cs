/*
 * Unregisters a device only when it exists and nothing still refers to it. The reference count
 * comes from a query sent over the bus, not from the device repository. A total above zero refuses
 * the removal. Otherwise the device is removed inside a unit of work and an unregistration event
 * is returned.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application.Messaging;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoDispositivo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos.Eventos;
using Solribex.Domain.Application;
using Solribex.Dominio.Aplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos.Dados;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Dispositivos
{
    sealed class CasoUsoDescadastrarDispositivo : CommandHandler<DescadastrarDispositivo>
    {
        private readonly Bus bus;
        private readonly RepositorioDispositivo repositorioDispositivo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoDescadastrarDispositivo(Bus bus, RepositorioDispositivo repositorioDispositivo, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioDispositivo = repositorioDispositivo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarDispositivo request, CancellationToken cancellationToken)
        {
            var identidade = new IdentidadeDispositivo(request.Identidade);
            var dispositivo = await repositorioDispositivo.Restaurar(identidade, cancellationToken).NoSync();
            // A missing device is reported as an event, and the reference query is not sent.
            if (dispositivo == null) return Resultado.Evento(new DispositivoNaoEncontrado(request.Identidade));

            var referenciasDispositivo = await CalcularReferenciasDispositivo(identidade, cancellationToken).NoSync();
            // Any positive total blocks removal, e.g. a total of 3 returns the refusal event and a
            // total of 0 continues to removal.
            if (referenciasDispositivo.Total > 0) return Resultado.Evento(new NaoPermitidoDescadastrarDispositivoComSubordinados(identidade.Valor));

            // Removal is wrapped in a unit of work that is begun before the repository call and
            // committed after it.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioDispositivo.Remover(dispositivo, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            return Resultado.Evento(new DispositivoDescadastrado(request.Identidade));
        }

        /// <summary>
        /// Sends the device's raw identity value over the bus and returns the query's awaited
        /// result, which holds the total used above.
        /// </summary>
        private Task<SomaReferenciasDispositivo> CalcularReferenciasDispositivo(IdentidadeDispositivo identidade, CancellationToken cancellationToken)
        {
            return bus.Send(new ObterSomaReferenciasDispositivo(identidade.Valor), cancellationToken);
        }
    } 
}
