/*
 * Removes a registered driver, identified by its person and vehicle pair, once nothing else refers
 * to it. The handler first restores the driver. It then asks over the bus for a count of
 * references to that driver. The driver is removed in a unit of work only when that count is not
 * above zero. Failures come back as events and leave storage untouched.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Motoristas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Motoristas.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.Motoristas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoMotorista;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.Motoristas
{
    internal sealed class CasoUsoDescadastrarMotorista :
        CommandHandler<DescadastrarMotorista>
    {
        private readonly Bus bus;
        private readonly RepositorioMotorista repositorioMotorista;
        private readonly UnitOfWorkFactory unitOfWorkFactory;
        public CasoUsoDescadastrarMotorista(Bus bus, RepositorioMotorista repositorioMotorista, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.bus = bus;
            this.repositorioMotorista = repositorioMotorista;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }
        public async Task<IEnumerable<EventMessage>> Handle(DescadastrarMotorista request, CancellationToken cancellationToken)
        {
            IdentidadeMotorista identidade = new(new IdentidadePessoa(request.IdentidadePessoa), new IdentidadeVeiculo(request.IdentidadeVeiculo));
            // Restoring the aggregate, rather than only checking that it exists, provides the
            // object Remover needs and the DataCriacao reported in the final event.
            Motorista? motorista = await repositorioMotorista.Restaurar(identidade, cancellationToken).NoSync();
            if (motorista is null)
                return Resultado.Evento(new MotoristaNaoEncontrado(request.IdentidadePessoa, request.IdentidadeVeiculo));
            SomaReferenciasMotorista referenciasMotorista = await CalcularReferenciasMotorista(identidade, cancellationToken).NoSync();
            // Any positive total blocks the removal; for example, a total of 2 returns
            // NaoPermitidoDescadastrarMotoristaComSubordinados and nothing is removed.
            if (referenciasMotorista.Total > 0)
            {
                return Resultado.Evento(new NaoPermitidoDescadastrarMotoristaComSubordinados(request.IdentidadePessoa, request.IdentidadeVeiculo));
            }
            // Begin precedes Remover, which uses the unit's Context; Commit is called only after
            // the removal completes.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioMotorista.Remover(motorista, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            return Resultado.Evento(new MotoristaDescadastrado(request.IdentidadePessoa, request.IdentidadeVeiculo, motorista.DataCriacao));
        }
        /// <summary>
        /// The count is obtained by sending ObterSomaReferenciasMotorista over the bus with the raw
        /// pair values, so this class itself queries no repository other than the driver one.
        /// </summary>
        private Task<SomaReferenciasMotorista> CalcularReferenciasMotorista(IdentidadeMotorista identidade, CancellationToken cancellationToken)
            => bus.Send(new ObterSomaReferenciasMotorista(identidade.Pessoa.Valor, identidade.Veiculo.Valor), cancellationToken);
    }
}
